// Stand-in for the game server: the arena's rooms by tab (a bet, four seats of a Table, a state), joining and quick
// joining, and each room's match cycle: waiting until two players, a countdown, play over three maps for points,
// results whose winnings from the bet sum to zero, then the next countdown or back to waiting.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>An arena room: its tab (1 TaDien, 2 DiaChu, 3 Vip), bet in diamonds, rounds played and state
    /// (0 waiting, 1 results, 2 countdown, 3 playing) since a time. Its Table seats the players and holds the match's
    /// maps (Rotation, then Next).</summary>
    public sealed class Room
    {
        public int Id, Tab, Round, Status;
        public double Bet;
        public DateTime Since, Synced;
        public readonly Table Table = new Table { Rotation = Maps(), Next = Maps() };

        public Room() { Table.Arena = this; }

        public static string[] Maps() => Fishes.NewRotation().Take(3).ToArray();

        /// <summary>What each player of a match wins (a loss below 0), by points: the n players' bets make the pot and
        /// place k takes Shares[n][k] bets of it; players on equal points split their places' shares.</summary>
        public static double[] Winnings(double bet, int[] points)
        {
            var share = Shares[points.Length];
            var order = points.OrderByDescending(p => p).ToList();
            return points.Select(p =>
            {
                int first = order.IndexOf(p), count = order.Count(x => x == p);
                return share.Skip(first).Take(count).Average() * bet - bet;
            }).ToArray();
        }

        static readonly double[][] Shares = { new double[0], new[] { 1.0 }, new[] { 2.0, 0 }, new[] { 2.5, 0.5, 0 }, new[] { 3.25, 0.5, 0.25, 0 } };
    }

    public partial class Server
    {
        /// <summary>The match's timing in seconds: countdown, play (the game's clock shows 90), results before the
        /// next countdown, and how often a playing room is synced (6).</summary>
        public double ArenaCountdown = 10, ArenaPlay = 90, ArenaRest = 10, ArenaSync = 5;
        public readonly List<Room> Rooms = new[] { (1, 1), (1, 2), (1, 5), (1, 10), (2, 20), (2, 50), (3, 100), (3, 200) }
            .Select((r, i) => new Room { Id = i + 1, Tab = r.Item1, Bet = r.Item2 }).ToList();

        Room RoomOf(Player p) => TableOf(p)?.Arena;

        /// <summary>17: tab "b"'s rooms as "id|bet|players|playing"; -1, the dearest tab the player can afford.</summary>
        [Command(17)]
        Reply RoomList(Request r)
        {
            int tab = r.Int("b");
            if (tab == -1) tab = Rooms.Where(x => r.Player != null && x.Bet <= r.Player.Diamon).Select(x => x.Tab).DefaultIfEmpty(1).Max();
            if (tab < 1 || tab > 3) return Error(17, "Không có loại phòng này.");
            return new Reply(17)
            {
                ["b"] = tab,
                ["a"] = Rooms.Where(x => x.Tab == tab).Select(x => $"{x.Id}|{Number(x.Bet)}|{x.Table.Taken.Count()}|{(x.Status == 3 ? 1 : 0)}").ToList(),
            };
        }

        /// <summary>18: a seat in room "8" (empty: the fullest room with a free seat the player can afford); status 2
        /// without the bet. The others are told (87); one who comes in during play watches until the next match.</summary>
        [Command(18, SignedIn = true)]
        Reply JoinRoom(Request r)
        {
            var p = r.Player;
            if (RoomOf(p) != null) return ArenaJoin(18, RoomOf(p), p);
            if (TableOf(p) != null) return Error(18, "Bạn đang ở bàn chơi khác.");
            var room = r.Int("8") == 0
                ? Rooms.Where(x => x.Bet <= p.Diamon && x.Table.Taken.Count() < 4).OrderByDescending(x => x.Table.Taken.Count()).FirstOrDefault()
                : Rooms.FirstOrDefault(x => x.Id == r.Int("8"));
            if (room == null && r.Int("8") == 0) return Rooms.Any(x => x.Bet <= p.Diamon) ? Error(18, "Các phòng đã đủ người.") : new Reply(18, 2);
            if (room == null) return Error(18, "Phòng không tồn tại.");
            if (p.Diamon < room.Bet) return new Reply(18, 2);
            int seat = Sit(p, room.Table);
            if (seat == 0) return Error(18, "Phòng đã đủ người.");
            room.Table.Seats[seat - 1].Watch = room.Status == 3;
            p.MatchId = room.Id;
            if (room.Status == 0) room.Since = Now();
            Clock();
            ToTable(room.Table, new Reply(87) { ["3"] = p.Id, ["5"] = 0, ["a"] = p.Level, ["4"] = p.Name, ["b"] = p.Avatar, ["d"] = seat, ["c"] = 1 }, p);
            return ArenaJoin(18, room, p);
        }

        /// <summary>21: back to the seat in room "8" the player still holds (a new login, a pause).</summary>
        [Command(21)]
        Reply RejoinArena(Request r)
        {
            var room = RoomOf(r.Player);
            return room == null || room.Id != r.Int("8") ? Error(21, "Bàn chơi không còn.") : ArenaJoin(21, room, r.Player);
        }

        /// <summary>The keys JoinGameArenaModel reads: the state, the match's maps, the time in its state in hundredths,
        /// its caught fish, the round, the bet and every seated player with its points.</summary>
        Reply ArenaJoin(int cmd, Room room, Player p)
        {
            var now = Now();
            var t = room.Table;
            return new Reply(cmd)
            {
                ["8"] = room.Id, ["l"] = room.Status == 1 ? 0 : room.Status, ["k"] = string.Join("#", t.Rotation), ["i"] = (int)((now - room.Since).TotalSeconds * 100),
                ["h"] = room.Status == 3 ? t.CaughtNow(now) : "", ["a"] = room.Round, ["o"] = room.Bet,
                ["g"] = t.Taken.Select(s => new Dictionary<string, object>
                {
                    ["3"] = s.Player.Id, ["b"] = s.Player.Level, ["d"] = t.SeatOf(s.Player), ["c"] = s.Player.Avatar, ["4"] = s.Player.Name,
                    ["e"] = s.Gun, ["6"] = s.Fire, ["f"] = s.Watch ? 1 : 0, ["n"] = s.Point,
                }).ToList(),
            };
        }

        /// <summary>The rooms' clock, on the tables' ticker; a playing room is told the next match's maps (5) once its
        /// first wave is over, and synced every ArenaSync seconds.</summary>
        void ArenaTick(DateTime now)
        {
            foreach (var room in Rooms)
            {
                double since = (now - room.Since).TotalSeconds;
                int players = room.Table.Taken.Count();
                // a second after a join, for the newcomer's match screen to open
                if (room.Status == 0 && players >= 2 && since >= 1 || room.Status == 1 && since >= ArenaRest) Countdown(room, now);
                else if (room.Status == 2 && players < 2) Wait(room, now);
                else if (room.Status == 2 && since >= ArenaCountdown) Play(room, now);
                else if (room.Status == 3 && since >= ArenaPlay) Results(room, now);
                else if (room.Status == 3 && !TellNext(room.Table, since) && (now - room.Synced).TotalSeconds >= ArenaSync)
                {
                    room.Synced = now;
                    ToTable(room.Table, ArenaSyncReply(room, now));
                }
            }
        }

        /// <summary>Players without the bet leave (7: to them status 2), then the countdown (20) if two are left.</summary>
        void Countdown(Room room, DateTime now)
        {
            var t = room.Table;
            foreach (var s in t.Taken.Where(s => s.Player.Diamon < room.Bet).ToList())
            {
                Send(s.Player.Endpoint, new Reply(7, 2) { ["3"] = s.Player.Id });
                Stand(s.Player);
                ToTable(t, new Reply(7) { ["3"] = s.Player.Id });
            }
            if (t.Taken.Count() < 2) { Wait(room, now); return; }
            room.Status = 2;
            room.Since = now;
            ToTable(t, new Reply(20) { ["a"] = (int)ArenaCountdown, ["b"] = string.Join("#", t.Next) });
        }

        /// <summary>Back to waiting; a room coming from a countdown or results is told (23).</summary>
        void Wait(Room room, DateTime now)
        {
            if (room.Status != 0) ToTable(room.Table, new Reply(23));
            room.Status = 0;
            room.Since = now;
        }

        /// <summary>The match starts (16) on the next maps, every seated player in it with the firing budget.</summary>
        void Play(Room room, DateTime now)
        {
            var t = room.Table;
            t.Previous = null;
            t.Rotation = t.Next;
            t.Next = Room.Maps();
            t.Start = room.Since = room.Synced = now;
            t.Serial++;
            t.NextTold = false;
            foreach (var s in t.Taken) { s.Point = 0; s.Fire = ArenaFire; s.Watch = false; }
            room.Round++;
            room.Status = 3;
            ToTable(t, new Reply(16) { ["a"] = string.Join("#", t.Rotation), ["c"] = room.Round });
        }

        /// <summary>The match's end (22): each player's place by points, winnings and diamonds after them; the
        /// first place counts an arena win.</summary>
        void Results(Room room, DateTime now)
        {
            var players = room.Table.Taken.Where(s => !s.Watch).ToList();
            var won = Room.Winnings(room.Bet, players.Select(s => s.Point).ToArray());
            for (int i = 0; i < players.Count; i++)
            {
                players[i].Player.Diamon += won[i];
                if (players[i].Point == players.Max(s => s.Point)) ProfileOf(players[i].Player).ArenaWin++;
            }
            room.Status = 1;
            room.Since = now;
            ToTable(room.Table, new Reply(22)
            {
                ["d"] = players.Select((s, i) => new Dictionary<string, object>
                {
                    ["5"] = s.Player.Diamon, ["b"] = won[i], ["c"] = s.Point, ["a"] = room.Table.SeatOf(s.Player),
                }).ToList(),
                ["e"] = (int)ArenaRest,
            });
        }

        /// <summary>6 in a playing room: its time in hundredths, the next maps, each seat's firing budget ("" for an
        /// empty seat) and points (-1 for an empty seat).</summary>
        Reply ArenaSyncReply(Room room, DateTime now) => new Reply(6)
        {
            ["a"] = (int)((now - room.Since).TotalSeconds * 100), ["b"] = string.Join("#", room.Table.Next),
            ["6"] = string.Join("#", room.Table.Seats.Select(s => s == null ? "" : Number(s.Fire))),
            ["c"] = string.Join("#", room.Table.Seats.Select(s => s == null ? -1 : s.Point)),
        };
    }
}
