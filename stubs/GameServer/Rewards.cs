// Stand-in for the game server: free gold (login days, online time), the Facebook missions' rewards and the partner
// accounts (kept by name and password, each linked to the players that logged in with it).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        sealed class RewardState
        {
            public DateTime Since;
            public readonly HashSet<int> Days = new HashSet<int>();
            public readonly HashSet<(int Type, int Id, int Day)> Claimed = new HashSet<(int, int, int)>();
        }

        sealed class Partner
        {
            public string Name, Pass, Joined;
            public double Balance;
        }

        readonly Dictionary<int, RewardState> rewards = new Dictionary<int, RewardState>();
        readonly Dictionary<string, Partner> partners = new Dictionary<string, Partner>();
        readonly Dictionary<int, Partner> linked = new Dictionary<int, Partner>();
        public Func<DateTime> Now = () => DateTime.UtcNow;
        public const double SyncFacebookGift = 10000, InviteGift = 5000, ShareGift = 2000;

        static string Gold(double money) => money.ToString("N0", CultureInfo.InvariantCulture);

        RewardState RewardsOf(Player p) => rewards.TryGetValue(p.Id, out var s) ? s : rewards[p.Id] = new RewardState();

        /// <summary>A login: one more login day, and online time counts from now.</summary>
        void Online(Player p)
        {
            var s = RewardsOf(p);
            s.Since = Now();
            s.Days.Add(Today());
        }

        /// <summary>The highest reward id of that type (1 login days, 2 online time) the player has reached.</summary>
        int Reached(Player p, int type)
        {
            var s = RewardsOf(p);
            if (type == 1) return Math.Min(s.Days.Count, FreeDays.Length);
            var minutes = (Now() - s.Since).TotalMinutes;
            return FreeTimes.Where(f => f.Minutes <= minutes).Select(f => f.Id).DefaultIfEmpty(0).Max();
        }

        /// <summary>64 / 65: the rewards reached and not yet claimed today ("a") and the highest id reached ("b").</summary>
        Reply FreeInfo(Request r, int type)
        {
            int max = Reached(r.Player, type), today = Today();
            var open = Enumerable.Range(1, max).Where(id => !RewardsOf(r.Player).Claimed.Contains((type, id, today)));
            return new Reply(r.Cmd) { ["a"] = open.Select(id => new Dictionary<string, object> { ["7"] = id }).ToList(), ["b"] = max };
        }

        [Command(64, SignedIn = true)]
        Reply LoginInfo(Request r) => FreeInfo(r, 1);

        [Command(65, SignedIn = true)]
        Reply OnlineInfo(Request r) => FreeInfo(r, 2);

        /// <summary>63: pays a reached reward, once a day each; "5" the money after it.</summary>
        [Command(63, SignedIn = true)]
        Reply FreeMoney(Request r)
        {
            int id = r.Int("7"), type = r.Int("b"), today = Today();
            var money = type == 1 ? FreeDays.Where(f => f.Id == id).Select(f => f.Money).FirstOrDefault()
                : FreeTimes.Where(f => f.Id == id).Select(f => f.Money).FirstOrDefault();
            if (money == 0) return Error(63, "Phần thưởng không tồn tại");
            if (id > Reached(r.Player, type)) return Error(63, "Bạn chưa đủ điều kiện nhận phần thưởng này");
            if (!RewardsOf(r.Player).Claimed.Add((type, id, today))) return Error(63, "Bạn đã nhận phần thưởng này hôm nay");
            r.Player.Money += money;
            return new Reply(63) { ["5"] = r.Player.Money, ["2"] = $"Bạn nhận được {Gold(money)} vàng." };
        }

        /// <summary>14: links a Facebook id to the player (one each way) and pays the link once; "5" the money.</summary>
        [Command(14, SignedIn = true)]
        Reply SyncFacebook(Request r)
        {
            var p = r.Player;
            if (string.IsNullOrEmpty(r["a"])) return Error(14, "Tài khoản Facebook không hợp lệ");
            if (p.FacebookId != null) return Error(14, "Tài khoản đã liên kết Facebook");
            if (Players.Values.Any(o => o.FacebookId == r["a"])) return Error(14, "Tài khoản Facebook đã liên kết với người chơi khác");
            p.FacebookId = r["a"];
            p.Money += SyncFacebookGift;
            return new Reply(14) { ["5"] = p.Money, ["2"] = $"Liên kết Facebook thành công, bạn nhận được {Gold(SyncFacebookGift)} vàng." };
        }

        /// <summary>15: the reward of an invite (b = 1) or a share (b = 2), once a day each; "5" the money.</summary>
        [Command(15, SignedIn = true)]
        Reply FacebookGift(Request r)
        {
            var p = r.Player;
            int kind = r.Int("b");
            if (kind != 1 && kind != 2) return Error(15, "Nhiệm vụ không tồn tại");
            if (!RewardsOf(p).Claimed.Add((10 + kind, 0, Today()))) return Error(15, "Bạn đã nhận thưởng nhiệm vụ này hôm nay");
            var gift = kind == 1 ? InviteGift : ShareGift;
            p.Money += gift;
            return new Reply(15) { ["5"] = p.Money, ["2"] = $"Bạn nhận được {Gold(gift)} vàng." };
        }

        /// <summary>36: "e" 1 with the linked partner account (as PartnerReply), else 0.</summary>
        [Command(36, SignedIn = true)]
        Reply PartnerInfo(Request r)
        {
            return linked.TryGetValue(r.Player.Id, out var a) ? PartnerReply(new Reply(36) { ["e"] = 1 }, a) : new Reply(36) { ["e"] = 0 };
        }

        /// <summary>37: logs in ("b" 1) or registers ("b" 0) partner account "4" with password "a", and links it to the player.</summary>
        [Command(37, SignedIn = true)]
        Reply PartnerSync(Request r)
        {
            string name = r["4"] ?? "", pass = r["a"] ?? "";
            partners.TryGetValue(name, out var a);
            if (r.Int("b") == 1)
            {
                if (a == null || a.Pass != pass) return Error(37, "Tên đăng nhập hoặc mật khẩu không đúng");
            }
            else
            {
                if (a != null) return Error(37, "Tên đăng nhập đã tồn tại");
                partners[name] = a = new Partner { Name = name, Pass = pass, Joined = new DateTime(2000, 1, 1).AddDays(Today()).ToString("dd/MM/yyyy") };
            }
            linked[r.Player.Id] = a;
            return PartnerReply(new Reply(37) { ["2"] = r.Int("b") == 1 ? "Đăng nhập thành công" : "Đăng ký thành công" }, a);
        }

        Reply PartnerReply(Reply reply, Partner a)
        {
            reply["4"] = a.Name;
            reply["5"] = a.Balance;
            reply["d"] = a.Joined;
            reply["u"] = $"http://{Host}:{Port}/partner";
            return reply;
        }
    }
}
