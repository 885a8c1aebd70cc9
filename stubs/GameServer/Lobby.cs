// Stand-in for the game server: guest login and the news.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        readonly Dictionary<string, Player> devices = new Dictionary<string, Player>();
        public const double StartMoney = 50000, StartDiamon = 20;

        /// <summary>The day number the server is on (days since 2000-01-01, in UTC).</summary>
        public Func<int> Today = () => (int)(DateTime.UtcNow - new DateTime(2000, 1, 1)).TotalDays;

        /// <summary>99: the device's guest player (made on its first login), bound to this UDP session.</summary>
        [Command(99)]
        Reply Login(Request r)
        {
            var device = r["a"];
            if (string.IsNullOrEmpty(device)) return Error(99, "Thiết bị không hợp lệ");
            if (!devices.TryGetValue(device, out var p))
            {
                p = new Player { Id = Players.Count + 1, Money = StartMoney, Diamon = StartDiamon };
                p.Name = "Guest" + p.Id;
                Players[p.Id] = p;
                devices[device] = p;
            }
            if (r.From != null) BindSession(p, r.From);
            return PlayerReply(new Reply(99) { ["2"] = "Chào mừng " + p.Name, ["c"] = Today(), ["d"] = p.FacebookId == null ? 0 : 1 }, p);
        }

        /// <summary>The keys User.PasterRespone reads.</summary>
        Reply PlayerReply(Reply reply, Player p)
        {
            reply["3"] = p.Id;
            reply["4"] = p.Name;
            reply["a"] = p.Avatar;
            reply["5"] = p.Money;
            reply["b"] = p.Level;
            reply["f"] = p.Diamon;
            reply["j"] = p.Unread;
            if (p.MatchId > 0) reply["e"] = p.MatchId;
            return reply;
        }

        public readonly List<(int Id, string Title, string Time, bool New, string Content)> News = new List<(int, string, string, bool, string)>
        {
            (1, "Khai trương máy chủ mới", "01/12/2026", true, "Máy chủ mới đã mở, chúc các bạn săn cá vui vẻ."),
            (2, "Sự kiện cá vàng", "05/12/2026", false, "Bắn cá vàng nhận thưởng gấp đôi trong tuần này."),
        };

        /// <summary>92: the news list (titles only).</summary>
        [Command(92)]
        Reply NewsList(Request r) => new Reply(92)
        {
            ["c"] = News.Select(n => new Dictionary<string, object> { ["7"] = n.Id, ["a"] = n.Title, ["b"] = n.Time, ["h"] = n.New ? 1 : 0 }).ToList(),
        };

        /// <summary>91: one news item's content.</summary>
        [Command(91)]
        Reply NewsDetail(Request r)
        {
            var n = News.FirstOrDefault(x => x.Id == r.Int("7"));
            return n.Id == 0 ? Error(91, "Không tìm thấy tin") : new Reply(91) { ["7"] = n.Id, ["b"] = n.Content };
        }
    }
}
