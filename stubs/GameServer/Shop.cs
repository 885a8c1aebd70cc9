// Stand-in for the game server: top-up, diamonds to gold, cash-out, lucky cards and captchas; also the app store's
// stand-in (command 1300). Payments answer unpaid: a scratch card counts only once a test's own call has marked it
// paid, and an in-app purchase only with a receipt the store issued for a purchase a test's own call paid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        readonly Dictionary<(string Code, string Serial, int Carrier), long> paidCards = new Dictionary<(string, string, int), long>();
        readonly List<string> paidPurchases = new List<string>();
        readonly Dictionary<string, (string Product, string Receipt, bool Credited)> receipts = new Dictionary<string, (string, string, bool)>();
        readonly Dictionary<int, List<long>> owedCards = new Dictionary<int, List<long>>();

        public static readonly string[] Carriers = { "", "Viettel", "VinaPhone", "MobiFone" };
        /// <summary>The cash-out rewards by tab (1 phone cards, 2 items, 3 hot items), priced in diamonds; Card is a phone card's value.</summary>
        public static readonly (int Id, int Type, string Name, long Price, long Card)[] CashOutItems =
        {
            (1, 1, "Thẻ cào 10K", 12, 10000), (2, 1, "Thẻ cào 50K", 60, 50000),
            (3, 2, "Áo thun", 15, 0), (4, 2, "Tai nghe", 80, 0),
            (5, 3, "Điện thoại", 2000, 0),
        };

        /// <summary>A test's own call: the carrier has this card, paid, of that value.</summary>
        public void PayCard(string code, string serial, int carrier, long value) { lock (state) paidCards[(code, serial, carrier)] = value; }

        /// <summary>A test's own call: the store has been paid for the next purchase of that product.</summary>
        public void PayPurchase(string productId) { lock (state) paidPurchases.Add(productId); }

        /// <summary>96: a scratch card; a paid one adds the diamonds of its value's card pack, once.</summary>
        [Command(96, SignedIn = true)]
        Reply TopUpCard(Request r)
        {
            var card = (r["a"], r["b"], r.Int("c"));
            if (!paidCards.Remove(card, out var value)) return Error(96, "Thẻ không hợp lệ hoặc chưa được thanh toán.");
            var gems = CardPacks.FirstOrDefault(p => p.Money == value).Gems;
            r.Player.Diamon += gems;
            return new Reply(96) { ["2"] = $"Nạp thẻ {Carriers[card.Item3]} {value}đ thành công: +{gems} GEM.", ["5"] = r.Player.Diamon };
        }

        /// <summary>84: the cash-out rewards of tab "a".</summary>
        [Command(84)]
        Reply CashOutList(Request r) => new Reply(84)
        {
            ["e"] = CashOutItems.Where(i => i.Type == r.Int("a")).Select(i => new Dictionary<string, object>
            { ["7"] = i.Id, ["d"] = i.Name, ["6"] = i.Price, ["c"] = $"http://{Host}:{Port}/cashout/{i.Id}.png" }).ToList(),
        };

        /// <summary>83: a reward for its price in diamonds; a phone card is then owed to the player (85).</summary>
        [Command(83, SignedIn = true)]
        Reply CashOut(Request r)
        {
            var item = CashOutItems.FirstOrDefault(i => i.Id == r.Int("7"));
            if (item.Id == 0) return Error(83, "Phần thưởng không tồn tại");
            if (r.Player.Diamon < item.Price) return Error(83, $"Bạn không đủ GEM để đổi {item.Name}.");
            r.Player.Diamon -= item.Price;
            if (item.Card > 0) OwedCards(r.Player).Add(item.Card);
            return new Reply(83) { ["5"] = r.Player.Diamon, ["2"] = $"Đổi {item.Name} thành công." };
        }

        List<long> OwedCards(Player p) => owedCards.TryGetValue(p.Id, out var l) ? l : owedCards[p.Id] = new List<long>();

        /// <summary>85: the owed phone card of value "6" for carrier "c", with its code and serial.</summary>
        [Command(85, SignedIn = true)]
        Reply LuckyCard(Request r)
        {
            long value = (long)r.Num("6");
            if (!OwedCards(r.Player).Remove(value)) return Error(85, $"Bạn không có thẻ {value}đ để nhận.");
            return new Reply(85) { ["2"] = $"Thẻ {Carriers[r.Int("c", 1)]} {value}đ: mã {Random.Shared.NextInt64(1000000000000, 9999999999999)}, serial {Random.Shared.NextInt64(10000000000, 99999999999)}" };
        }

        /// <summary>81: a new captcha.</summary>
        [Command(81)]
        Reply CapCha(Request r) => new Reply(81) { ["a"] = Random.Shared.Next(1000, 10000).ToString() };

        /// <summary>1300, the store's stand-in: a purchase of product "a"; unpaid unless a test's own call paid it.</summary>
        [Command(1300)]
        Reply StorePurchase(Request r)
        {
            if (!paidPurchases.Remove(r["a"] ?? "")) return Error(1300, "Chưa thanh toán");
            var transaction = "GPA." + (receipts.Count + 1);
            var receipt = Guid.NewGuid().ToString("N");
            receipts[transaction] = (r["a"], receipt, false);
            return new Reply(1300) { ["a"] = transaction, ["b"] = receipt };
        }

        /// <summary>80: the verdict on an in-app purchase: an in-app pack, a receipt the store issued for it, credited once.</summary>
        [Command(80)]
        Reply VerifyIap(Request r)
        {
            var pack = IapPacks.FirstOrDefault(p => p.Id.ToString() == r["7"]);
            var player = Named(r);
            receipts.TryGetValue(r["a"] ?? "", out var bill);
            string msg = null;
            if (pack.Id == 0) msg = "Gói nạp không tồn tại";
            else if (bill.Product != r["7"] || bill.Receipt != r["b"]) msg = "Hóa đơn không hợp lệ";
            else if (bill.Credited) msg = "Giao dịch đã được cộng trước đó";
            else if (player == null) msg = "Tài khoản không tồn tại";
            if (msg != null) return new Reply(80, 0) { ["code"] = 0, ["msg"] = msg };
            receipts[r["a"]] = (bill.Product, bill.Receipt, true);
            player.Diamon += pack.Gems;
            return new Reply(80) { ["code"] = 1, ["msg"] = $"Bạn đã nhận được {pack.Gems} GEM.", ["money"] = (long)player.Diamon };
        }
    }
}
