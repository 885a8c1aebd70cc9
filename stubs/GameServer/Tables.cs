// Stand-in for the game server: the online tables of four seats (quick play, shots, caught fish, guns, chat,
// leaving) and the fish maps their rotations play. The shot and catch rules are the table's own, so a room of
// another kind (the arena) can seat its players at a Table and answer through the same handlers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    /// <summary>The fish the maps hold: each type's blood and prize (fishtype.json) and each map's fish by id
    /// (bundle mapfish), from the game's own data files.</summary>
    public static class Fishes
    {
        public static readonly Dictionary<int, (int Blood, int Exp)> Types = new Dictionary<int, (int, int)>();
        public static readonly Dictionary<string, Dictionary<int, int>> Maps = new Dictionary<string, Dictionary<int, int>>();

        static Fishes()
        {
            var dir = AppContext.BaseDirectory;
            using (var types = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "StreamingAssets", "fishtype.json"))))
                foreach (var t in types.RootElement.EnumerateArray())
                    Types[t.GetProperty("id").GetInt32()] = (t.GetProperty("Blood").GetInt32(), t.GetProperty("ExpPoint").GetInt32());
            foreach (var file in Directory.GetFiles(Path.Combine(dir, "AssetBundles", "mapfish"), "map*.json"))
            {
                using var map = JsonDocument.Parse(File.ReadAllText(file));
                Maps[Path.GetFileNameWithoutExtension(file).Substring(3)] = map.RootElement.GetProperty("list_fish").EnumerateArray()
                    .ToDictionary(f => f.GetProperty("fish_id").GetInt32(), f => f.GetProperty("type").GetInt32());
            }
        }

        /// <summary>Three maps, then a fish wave (map 100 and up), as the game plays them.</summary>
        public static string[] NewRotation()
        {
            var rnd = new Random();
            var normal = Maps.Keys.Where(id => int.Parse(id) < 100).OrderBy(_ => rnd.Next()).Take(3);
            return normal.Append(Maps.Keys.Where(id => int.Parse(id) >= 100).OrderBy(_ => rnd.Next()).First()).ToArray();
        }
    }

    public sealed class Seat
    {
        public Player Player;
        public int Gun = 1;
        /// <summary>In an arena match: the points, the firing budget left, and whether the player only watches.</summary>
        public int Point;
        public double Fire;
        public bool Watch;
        /// <summary>The player was given the table's rotation (a join's reply, or 16 once a new table starts).</summary>
        public bool Told;
    }

    /// <summary>A table: four seats and its fish. Fish come in rotations of four 30 s waves; a fish's id is its wave
    /// * 200 plus its id in the wave's map, as the game counts them.</summary>
    public sealed class Table
    {
        public const double WaveTime = 30, RotationTime = 4 * WaveTime;
        public int Id;
        public readonly Seat[] Seats = new Seat[4];
        /// <summary>The arena room whose table this is (none for an online table).</summary>
        public Room Arena;
        /// <summary>When the rotation playing began; a new table starts a moment after it is made.</summary>
        public DateTime Start;
        public bool Announced, NextTold;
        public string[] Rotation = Fishes.NewRotation(), Next = Fishes.NewRotation(), Previous;
        /// <summary>The rotations played before this one.</summary>
        public int Serial;
        readonly Dictionary<(int, int), int> damage = new Dictionary<(int, int), int>();
        readonly HashSet<(int, int)> caught = new HashSet<(int, int)>();

        public int SeatOf(Player p) => Array.FindIndex(Seats, s => s != null && s.Player == p) + 1;
        public IEnumerable<Seat> Taken => Seats.Where(s => s != null);

        public double Elapsed(DateTime now) => Math.Max(0, (now - Start).TotalSeconds);

        /// <summary>Goes on to the next rotation once this one's time is up.</summary>
        public void Roll(DateTime now)
        {
            while (Elapsed(now) >= RotationTime)
            {
                Previous = Rotation;
                Rotation = Next;
                Next = Fishes.NewRotation();
                Start = Start.AddSeconds(RotationTime);
                Serial++;
                NextTold = false;
                damage.Keys.Where(k => k.Item1 < Serial - 1).ToList().ForEach(k => damage.Remove(k));
                caught.RemoveWhere(k => k.Item1 < Serial - 1);
            }
        }

        /// <summary>The next rotation as the game is told it: during the first wave the one playing (the game takes
        /// a time in wave 0 for a new rotation and builds it from the next one), after that the one to come.</summary>
        public string ToldNext(DateTime now) => string.Join("#", Elapsed(now) < WaveTime ? Rotation : Next);

        public string CaughtNow(DateTime now)
        {
            int wave = (int)(Elapsed(now) / WaveTime);
            return string.Join("#", caught.Where(c => c.Item1 == Serial && c.Item2 / 200 == wave).Select(c => c.Item2));
        }

        /// <summary>A hit on fish id by gun: the fish's type and whether this hit catches it, or null for no fish.
        /// Each hit takes the gun's number off the blood of the fish's type. A fish of a wave later than the one
        /// playing swims from the rotation before.</summary>
        public (int Type, bool Caught)? Hit(DateTime now, int fishId, int gun)
        {
            var key = fishId / 200 > (int)(Elapsed(now) / WaveTime) ? (Serial - 1, fishId) : (Serial, fishId);
            var maps = key.Item1 == Serial ? Rotation : Previous;
            if (maps == null || fishId / 200 >= maps.Length || caught.Contains(key)) return null;
            if (!Fishes.Maps[maps[fishId / 200]].TryGetValue(fishId % 200, out var type)) return null;
            damage[key] = damage.GetValueOrDefault(key) + gun;
            if (damage[key] < Fishes.Types[type].Blood) return (type, false);
            caught.Add(key);
            damage.Remove(key);
            return (type, true);
        }
    }

    public partial class Server
    {
        /// <summary>A shot's price by gun (1 to 6), as the game's guns are priced.</summary>
        public static readonly int[] GunPrices = { 1, 2, 3, 8, 15, 30 };
        public const int LevelExp = 100;
        readonly Dictionary<int, Table> tables = new Dictionary<int, Table>();
        readonly Dictionary<Player, Table> seated = new Dictionary<Player, Table>();
        int lastTable;
        Timer ticker;

        public Table TableOf(Player p) => p != null && seated.TryGetValue(p, out var t) ? t : null;

        /// <summary>Seats a player at the table's first free seat (the seat's number, 0 when full).</summary>
        public int Sit(Player p, Table t)
        {
            int i = Array.IndexOf(t.Seats, null);
            if (i < 0) return 0;
            t.Seats[i] = new Seat { Player = p };
            seated[p] = t;
            return i + 1;
        }

        void ToTable(Table t, Reply reply, Player except = null)
        {
            var bytes = Bytes(reply);
            foreach (var s in t.Taken.ToList())
                if (s.Player != except) Send(s.Player.Endpoint, bytes);
        }

        /// <summary>Tells the table the next maps (5) once the first wave is over, once; false when it is not time.</summary>
        bool TellNext(Table t, double elapsed)
        {
            if (t.NextTold || elapsed < Table.WaveTime) return false;
            t.NextTold = true;
            ToTable(t, new Reply(5) { ["a"] = string.Join("#", t.Next) });
            return true;
        }

        static string Number(double x) => x.ToString(CultureInfo.InvariantCulture);

        /// <summary>The join keys JoinGameModel reads: the rotation, its time in hundredths, the caught fish of the
        /// wave and every seated player.</summary>
        Reply JoinReply(int cmd, Table t, Player p)
        {
            var now = Now();
            t.Roll(now);
            t.Seats[t.SeatOf(p) - 1].Told = true;
            return new Reply(cmd)
            {
                ["8"] = t.Id, ["i"] = string.Join("#", t.Rotation), ["h"] = (int)(t.Elapsed(now) * 100), ["k"] = t.ToldNext(now), ["g"] = t.CaughtNow(now),
                ["f"] = t.Taken.Select(s => new Dictionary<string, object>
                {
                    ["3"] = s.Player.Id, ["b"] = s.Player.Level, ["d"] = t.SeatOf(s.Player), ["c"] = s.Player.Avatar, ["4"] = s.Player.Name,
                    ["e"] = s.Gun, ["6"] = s.Player.Money,
                }).ToList(),
            };
        }

        /// <summary>90: a seat. Back to the player's own table (88), else a free seat at a table (88, the others get
        /// 87), else a new table at seat 1 (90), whose fish start when the ticker tells it the rotation (16).</summary>
        [Command(90, SignedIn = true)]
        Reply QuickPlay(Request r)
        {
            var p = r.Player;
            if (TableOf(p) != null) return JoinReply(88, TableOf(p), p);
            var t = tables.Values.FirstOrDefault(x => x.Taken.Count() < 4);
            if (t == null)
            {
                t = tables[++lastTable] = new Table { Id = lastTable, Start = Now().AddSeconds(1) };
                Sit(p, t);
                Clock();
                return new Reply(90) { ["3"] = p.Id, ["8"] = t.Id };
            }
            int seat = Sit(p, t);
            ToTable(t, new Reply(87) { ["3"] = p.Id, ["5"] = (long)p.Money, ["a"] = p.Level, ["4"] = p.Name, ["b"] = p.Avatar, ["d"] = seat, ["c"] = 1 }, p);
            return JoinReply(88, t, p);
        }

        void Clock() => ticker ??= new Timer(_ => { lock (state) Tick(); }, null, 250, 250);

        /// <summary>The tables' clock: a new table's rotation (16, to those not given it on joining) once it starts,
        /// the next rotation (5) once its first wave is over; then the arena rooms'.</summary>
        void Tick()
        {
            var now = Now();
            foreach (var t in tables.Values)
            {
                t.Roll(now);
                if (!t.Announced && now >= t.Start)
                {
                    t.Announced = true;
                    foreach (var s in t.Taken.Where(s => !s.Told))
                    {
                        s.Told = true;
                        Send(s.Player.Endpoint, new Reply(16) { ["a"] = string.Join("#", t.Rotation) });
                    }
                }
                TellNext(t, t.Elapsed(now));
            }
            ArenaTick(now);
        }

        /// <summary>9: back to the player's seat at table "8" (after a pause).</summary>
        [Command(9)]
        Reply Rejoin(Request r)
        {
            var t = TableOf(r.Player);
            return t == null || t.Id != r.Int("8") ? Error(9, "Bàn chơi không còn.") : JoinReply(9, t, r.Player);
        }

        /// <summary>6: the table's time in hundredths, the next rotation and each seat's money ("" for an empty seat).</summary>
        [Command(6)]
        Reply NextMap(Request r)
        {
            var t = TableOf(r.Player);
            if (t == null) return null;
            var now = Now();
            if (t.Arena != null) return t.Arena.Status == 3 ? ArenaSyncReply(t.Arena, now) : null;
            t.Roll(now);
            return new Reply(6)
            {
                ["a"] = (int)(t.Elapsed(now) * 100), ["b"] = t.ToldNext(now), ["6"] = string.Join("#", t.Seats.Select(s => s == null ? "" : Number(s.Player.Money))),
            };
        }

        /// <summary>The money a seat shoots with: the player's, or in an arena match the seat's firing budget.</summary>
        static double Purse(Table t, Seat s) => t.Arena == null ? s.Player.Money : s.Fire;

        /// <summary>1: a shot at the point (a, b) for the seat's gun's price, to the whole table as
        /// "seat#x#y#gun#money"; without the money, status 2 to the shooter. In the arena only players of a running
        /// match shoot.</summary>
        [Command(1)]
        Reply Shot(Request r)
        {
            var p = r.Player;
            var t = TableOf(p);
            if (t == null) return Error(1, "Bạn không ở bàn chơi nào.");
            int seat = t.SeatOf(p), gun = t.Seats[seat - 1].Gun;
            var s = t.Seats[seat - 1];
            if (t.Arena != null && (t.Arena.Status != 3 || s.Watch)) return Error(1, "Chờ trận đấu bắt đầu.");
            if (Purse(t, s) < GunPrices[gun - 1]) return new Reply(1, 2);
            if (t.Arena == null) p.Money -= GunPrices[gun - 1];
            else s.Fire -= GunPrices[gun - 1];
            ToTable(t, new Reply(1) { ["a"] = string.Join("#", seat, Number(r.Num("a")), Number(r.Num("b")), gun, Number(Purse(t, s))) });
            return null;
        }

        /// <summary>2: the player's bullet hit fish "a". A catch pays the type's prize times the gun's price and is
        /// told to the whole table as "seat#fish#prize#type"; its exp may raise the player's level (8). In an arena
        /// match the prize adds to the seat's points instead, told as a fifth field.</summary>
        [Command(2)]
        Reply FishHit(Request r)
        {
            var p = r.Player;
            var t = TableOf(p);
            if (t == null || t.Arena != null && t.Arena.Status != 3) return null;
            var now = Now();
            t.Roll(now);
            int seat = t.SeatOf(p), gun = t.Seats[seat - 1].Gun;
            var hit = t.Hit(now, r.Int("a"), gun);
            if (hit == null || !hit.Value.Caught) return null;
            var type = Fishes.Types[hit.Value.Type];
            int prize = type.Exp * GunPrices[gun - 1];
            var s = t.Seats[seat - 1];
            if (t.Arena == null) p.Money += prize;
            else s.Point += prize;
            ToTable(t, new Reply(2) { ["a"] = $"{seat}#{r.Int("a")}#{prize}#{hit.Value.Type}" + (t.Arena == null ? "" : "#" + s.Point) });
            var f = ProfileOf(p);
            f.Exp += type.Exp;
            if (hit.Value.Type >= 140) f.KillBoss++;
            if (1 + f.Exp / LevelExp > p.Level)
            {
                p.Level = 1 + f.Exp / LevelExp;
                Send(p.Endpoint, new Reply(8) { ["a"] = p.Level });
            }
            return null;
        }

        /// <summary>3: the seat's gun becomes "d", told to the whole table as "seat#gun".</summary>
        [Command(3)]
        Reply ChangeGun(Request r)
        {
            var t = TableOf(r.Player);
            int gun = r.Int("d");
            if (t == null || gun < 1 || gun > GunPrices.Length) return Error(3, "Không đổi được súng.");
            int seat = t.SeatOf(r.Player);
            t.Seats[seat - 1].Gun = gun;
            ToTable(t, new Reply(3) { ["a"] = seat + "#" + gun });
            return null;
        }

        /// <summary>86: a chat line (or an emoticon's name) "2", to the whole table with its sender.</summary>
        [Command(86)]
        Reply Chat(Request r)
        {
            var t = TableOf(r.Player);
            if (t == null) return Error(86, "Bạn không ở bàn chơi nào.");
            ToTable(t, new Reply(86) { ["3"] = r.Player.Id, ["2"] = r["2"] ?? "" });
            return null;
        }

        /// <summary>10: the player at seat "c".</summary>
        [Command(10)]
        Reply SeatInfo(Request r)
        {
            var t = TableOf(r.Player);
            int seat = r.Int("c");
            var s = t == null || seat < 1 || seat > 4 ? null : t.Seats[seat - 1];
            if (s == null) return Error(10, "Ghế trống.");
            var p = s.Player;
            return new Reply(10) { ["3"] = p.Id, ["a"] = p.Level, ["b"] = p.Avatar, ["4"] = p.Name, ["c"] = seat, ["d"] = s.Gun, ["6"] = Purse(t, s) };
        }

        /// <summary>89: the player leaves the table; the others are told who, the player also its money ("6"; an
        /// arena room's player its diamonds).</summary>
        [Command(89, SignedIn = true)]
        Reply LeaveTable(Request r)
        {
            var p = r.Player;
            var t = TableOf(p);
            if (t != null)
            {
                Stand(p);
                ToTable(t, new Reply(89) { ["3"] = p.Id });
            }
            return new Reply(89) { ["3"] = p.Id, ["6"] = t?.Arena != null ? p.Diamon : p.Money };
        }

        /// <summary>Frees the player's seat (and arena match); an online table left empty goes.</summary>
        void Stand(Player p)
        {
            var t = TableOf(p);
            t.Seats[t.SeatOf(p) - 1] = null;
            seated.Remove(p);
            p.MatchId = 0;
            if (!t.Taken.Any() && t.Arena == null) tables.Remove(t.Id);
        }
    }
}
