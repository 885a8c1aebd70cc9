// Stand-in for the game server: friends, messages, top users, profiles and the diamond trade.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>What the social screens keep of a player. A guest's first password is its guest name.</summary>
    public sealed class Profile
    {
        public string Password, Email = "", Mobile = "";
        public int Sex = -1, Exp, KillBoss, ArenaWin;
        public long WinMoney;
        public readonly HashSet<int> Friends = new HashSet<int>(), Asked = new HashSet<int>();
        public readonly List<Msg> Inbox = new List<Msg>();
    }

    public sealed class Msg
    {
        public long Id;
        public Player From;
        public string Content, Time;
        public bool Read;
    }

    public partial class Server
    {
        readonly Dictionary<int, Profile> profiles = new Dictionary<int, Profile>();
        long lastMsgId;
        public const int PageSize = 10, TopSize = 20;

        public Profile ProfileOf(Player p)
        {
            if (!profiles.TryGetValue(p.Id, out var f)) profiles[p.Id] = f = new Profile { Password = p.Name };
            return f;
        }

        /// <summary>Online: its session was heard from within the client's 15 s watchdog (it pings every 5 s).</summary>
        bool IsOnline(Player p) => p.Endpoint != null && Now() - p.Seen < TimeSpan.FromSeconds(15);

        Dictionary<string, object> FriendRow(Player p, Player of) => new Dictionary<string, object>
        {
            ["3"] = p.Id, ["4"] = p.Name, ["5"] = p.Money, ["b"] = p.Avatar, ["d"] = p.Diamon, ["c"] = p.Level,
            ["f"] = ProfileOf(of).Friends.Contains(p.Id) ? 1 : 0,
        };

        /// <summary>The player a request names in "3".</summary>
        Player Named(Request r) => Players.TryGetValue(r.Int("3"), out var p) ? p : null;

        List<Dictionary<string, object>> Page(Request r, Player me, IEnumerable<int> ids) =>
            ids.Select(id => Players[id]).OrderBy(p => p.Name).Skip((Math.Max(r.Int("a"), 1) - 1) * PageSize).Take(PageSize).Select(p => FriendRow(p, me)).ToList();

        /// <summary>73: a page of the player's friends, or of those online (b = 1).</summary>
        [Command(73)]
        Reply FriendList(Request r)
        {
            var me = Named(r);
            if (me == null) return Error(73, "Không tìm thấy người chơi");
            var ids = ProfileOf(me).Friends.Where(id => r.Int("b") == 0 || IsOnline(Players[id]));
            return new Reply(73) { ["e"] = Page(r, me, ids) };
        }

        /// <summary>72: a page of the friend requests the player received.</summary>
        [Command(72)]
        Reply FriendRequests(Request r)
        {
            var me = Named(r);
            return me == null ? Error(72, "Không tìm thấy người chơi") : new Reply(72) { ["f"] = Page(r, me, ProfileOf(me).Asked) };
        }

        /// <summary>71: the other players whose name holds the text.</summary>
        [Command(71)]
        Reply FindFriend(Request r)
        {
            var me = Named(r);
            if (me == null) return Error(71, "Không tìm thấy người chơi");
            var text = r["a"] ?? "";
            return new Reply(71)
            {
                ["e"] = Players.Values.Where(p => p != me && p.Name.Contains(text, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(p => p.Name).Take(PageSize).Select(p => FriendRow(p, me)).ToList(),
            };
        }

        /// <summary>74: b = 0 asks player "3" to be friends, 1 accepts its request, 2 declines it.</summary>
        [Command(74)]
        Reply Friendship(Request r)
        {
            Player me = r.Player, other = Named(r);
            if (me == null || other == null || other == me) return Error(74, "Không tìm thấy người chơi");
            Profile mine = ProfileOf(me), theirs = ProfileOf(other);
            if (mine.Friends.Contains(other.Id)) return Error(74, "Bạn và " + other.Name + " đã là bạn bè.");
            switch (r.Int("b"))
            {
                case 0:
                    if (!theirs.Asked.Add(me.Id)) return Error(74, "Bạn đã gửi lời mời tới " + other.Name + ".");
                    return new Reply(74) { ["2"] = "Đã gửi lời mời kết bạn tới " + other.Name + "." };
                case 1:
                case 2:
                    if (!mine.Asked.Remove(other.Id)) return Error(74, other.Name + " không mời bạn kết bạn.");
                    if (r.Int("b") == 2) return new Reply(74) { ["2"] = "Đã từ chối lời mời của " + other.Name + "." };
                    mine.Friends.Add(other.Id);
                    theirs.Friends.Add(me.Id);
                    theirs.Asked.Remove(me.Id);
                    return new Reply(74) { ["2"] = "Bạn và " + other.Name + " đã là bạn bè." };
            }
            return Error(74, "Yêu cầu không hợp lệ");
        }

        /// <summary>66: a message to player "3".</summary>
        [Command(66)]
        Reply SendMsg(Request r)
        {
            var to = Named(r);
            if (r.Player == null || to == null) return Error(66, "Không tìm thấy người nhận");
            if (string.IsNullOrWhiteSpace(r["a"])) return Error(66, "Tin nhắn trống");
            ProfileOf(to).Inbox.Add(new Msg { Id = ++lastMsgId, From = r.Player, Content = r["a"], Time = DateTime.Now.ToString("dd/MM/yyyy HH:mm") });
            to.Unread++;
            return new Reply(66) { ["2"] = "Đã gửi tin nhắn tới " + to.Name + "." };
        }

        /// <summary>67: the player's messages, newest first.</summary>
        [Command(67, SignedIn = true)]
        Reply MsgList(Request r)
        {
            return new Reply(67)
            {
                ["e"] = ProfileOf(r.Player).Inbox.AsEnumerable().Reverse().Select(m => new Dictionary<string, object>
                {
                    ["7"] = m.Id, ["a"] = m.Content, ["b"] = m.Read ? 1 : 0, ["c"] = m.Time, ["4"] = m.From.Name, ["e"] = m.From.Avatar, ["3"] = m.From.Id,
                }).ToList(),
            };
        }

        Msg TakeMsg(Request r, bool remove)
        {
            var inbox = r.Player == null ? null : ProfileOf(r.Player).Inbox;
            var m = inbox?.FirstOrDefault(x => x.Id == r.Int("7"));
            if (m == null) return null;
            if (!m.Read) r.Player.Unread--;
            m.Read = true;
            if (remove) inbox.Remove(m);
            return m;
        }

        /// <summary>69: one message's content; it is read now.</summary>
        [Command(69)]
        Reply ReadMsg(Request r)
        {
            var m = TakeMsg(r, false);
            return m == null ? Error(69, "Tin nhắn không tồn tại") : new Reply(69) { ["7"] = m.Id, ["a"] = m.Content };
        }

        [Command(70)]
        Reply DeleteMsg(Request r) => TakeMsg(r, true) == null ? Error(70, "Tin nhắn không tồn tại") : new Reply(70) { ["2"] = "Đã xoá tin nhắn." };

        /// <summary>93: the players ranked by money (1), level (2), bosses killed (3) or arena wins (4).</summary>
        [Command(93)]
        Reply TopUser(Request r)
        {
            Func<Player, double> key = r.Int("a") switch
            {
                1 => p => p.Money,
                2 => p => p.Level,
                3 => p => ProfileOf(p).KillBoss,
                4 => p => ProfileOf(p).ArenaWin,
                _ => null,
            };
            if (key == null) return Error(93, "Bảng xếp hạng không tồn tại");
            return new Reply(93)
            {
                ["d"] = Players.Values.OrderByDescending(key).ThenByDescending(p => p.Money).Take(TopSize).Select((p, i) => new Dictionary<string, object>
                {
                    ["3"] = p.Id, ["4"] = p.Name, ["5"] = p.Money, ["a"] = i + 1, ["c"] = p.Level, ["e"] = ProfileOf(p).KillBoss, ["f"] = ProfileOf(p).ArenaWin,
                }).ToList(),
            };
        }

        /// <summary>94: the profile of player "3", else of the session's player.</summary>
        [Command(94)]
        Reply GetProfile(Request r)
        {
            var p = r["3"] != null ? Named(r) : r.Player;
            if (p == null) return Error(94, "Không tìm thấy người chơi");
            var f = ProfileOf(p);
            var reply = new Reply(94)
            {
                ["3"] = p.Id, ["4"] = p.Name, ["b"] = p.Name, ["d"] = p.Avatar, ["5"] = p.Money, ["m"] = (long)p.Diamon, ["e"] = p.Level, ["h"] = f.Exp,
                ["a"] = f.Sex, ["l"] = f.KillBoss, ["i"] = f.WinMoney, ["c"] = IsOnline(p) ? "Online" : "Offline",
            };
            if (p == r.Player) { reply["k"] = f.Email; reply["j"] = f.Mobile; }
            return reply;
        }

        /// <summary>95: the player's name (b), email (k), mobile (j) and sex (a, -1 keeps it).</summary>
        [Command(95)]
        Reply UpdateProfile(Request r)
        {
            var p = r.Player;
            if (p == null || r.Int("3") != p.Id) return Error(95, "Không tìm thấy người chơi");
            if (string.IsNullOrWhiteSpace(r["b"])) return Error(95, "Tên hiển thị không được để trống.");
            var f = ProfileOf(p);
            p.Name = r["b"];
            f.Email = r["k"] ?? "";
            f.Mobile = r["j"] ?? "";
            if (r.Int("a", -1) >= 0) f.Sex = r.Int("a");
            return new Reply(95) { ["2"] = "Cập nhật tài khoản thành công." };
        }

        /// <summary>35: a new password (b) when the old one (a) matches.</summary>
        [Command(35, SignedIn = true)]
        Reply ChangePassword(Request r)
        {
            var f = ProfileOf(r.Player);
            if (r["a"] != f.Password) return Error(35, "Mật khẩu cũ không đúng.");
            if ((r["b"] ?? "").Length < 6 || r["b"].Length > 20) return Error(35, "Mật khẩu phải từ 6 đến 20 ký tự.");
            f.Password = r["b"];
            return new Reply(35) { ["2"] = "Đổi mật khẩu thành công." };
        }

        /// <summary>75: a whole number of diamonds (a) to gold at the config's rate.</summary>
        [Command(75, SignedIn = true)]
        Reply TradeDiamon(Request r)
        {
            var p = r.Player;
            var n = r.Num("a");
            if (n <= 0 || n != Math.Floor(n)) return Error(75, "Số GEM không hợp lệ.");
            if (n > p.Diamon) return Error(75, "Bạn không đủ GEM để đổi.");
            p.Diamon -= n;
            p.Money += n * DiamonRate;
            return new Reply(75) { ["5"] = p.Money, ["a"] = p.Diamon, ["2"] = $"Đổi thành công {n} GEM được {n * DiamonRate} xu." };
        }
    }
}
