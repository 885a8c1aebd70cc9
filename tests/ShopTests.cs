/*
 * Drives Play's shop and cash-out screens through PlayRun against the test server, then checks
 * what Play printed and what the server logged. Each test builds a command list from the shared
 * Home or Shop prefix with Then and passes it to PlayRun.Run. Assertions match printed "path =
 * value" lines and "dialog:" lines, and count logged requests by their leading number. A test that
 * calls Run twice reuses one server and one saved-data folder, so the second run starts from the
 * balances the first one left.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        const string Login = "call LoginController.LoginAction";
        /// <summary>
        /// The "?" entry is held back by the harness until Play prints a line starting "scene:
        /// Login", so the login is not typed before the scene is up. "wait 1.5" is sent on to Play
        /// like any other command.
        /// </summary>
        static readonly string[] Home = { "?scene: Login", Login, "wait 1.5" };
        /// <summary>
        /// Home plus opening the money popup. Both arrays are shared by every test, so Then builds
        /// a new array instead of appending to them.
        /// </summary>
        static readonly string[] Shop = Home.Concat(new[] { "call HomeController.MoneyAction", "wait 0.5" }).ToArray();

        static string[] Then(string[] start, params string[] more) => start.Concat(more).ToArray();

        [Fact]
        public void ThePopupOpenWhenThePacksArriveListsEachPackOnceByTab()
        {
            using var run = new PlayRun();
            // MoneyPopupAction is called before the login, so the popup is already open when the
            // packs come in. The assertions expect each pack to appear once on its own tab, not
            // twice.
            var lines = run.Run("?scene: Login", "call LoginController.MoneyPopupAction", Login, "wait 1.5",
                "show IAPTab", "click SMS", "show SMSTab", "click THẺ CÀO", "show CARDList");
            Assert.Equal(new[] { "Gói 20 GEM", "Gói 50 GEM" }, Values(lines, "IAPList/MoneyObject(Clone)/value"));
            Assert.Equal(new[] { "SMS 10K", "SMS 20K", "SMS 50K" }, Values(lines, "SMSList/MoneyObject(Clone)/value"));
            // Only the count of card rows is checked here; the next line pins one row's full path
            // and text.
            Assert.Equal(4, Values(lines, "CARDList/CardExcharge(Clone)/Text").Length);
            Assert.Contains("PopupMoney(Clone)/Dialog/CARDTab/CARDList/CardExcharge(Clone)/Text = 20,000đ - 20 Xu", lines);
        }

        /// <summary>
        /// Keeps lines whose path ends with the given suffix and returns the text after the first "
        /// = ". For example, ".../IAPList/MoneyObject(Clone)/value = Gói 20 GEM" yields "Gói 20
        /// GEM".
        /// </summary>
        static string[] Values(System.Collections.Generic.List<string> lines, string path) =>
            lines.Where(l => l.Contains("/" + path + " = ")).Select(l => l.Substring(l.IndexOf(" = ") + 3)).ToArray();

        [Fact]
        public void ACardIsCheckedThenRefusedUnpaidAndAPaidOneAddsDiamondsOnce()
        {
            using var run = new PlayRun();
            // Marks card 888 with serial 999 as paid on the server. The later success dialog
            // reports the 20000 passed here.
            run.Server.PayCard("888", "999", 3, 20000);
            // There are four top-ups: a serial with no card code, then code 777, then 888 after
            // choosing a carrier, then 888 again on the card tab.
            var lines = run.Run(Then(Shop, "click THẺ CÀO", "type InputSerial 999", "call MoneyLayerController.NapTheAction",
                "type InputCard 777", "call MoneyLayerController.NapTheAction", "wait 0.5",
                "call MoneyLayerController.MobiPhoneSelect", "type InputCard 888", "type InputSerial 999", "call MoneyLayerController.NapTheAction", "wait 0.5",
                "show CARDTab", "type InputCard 888", "type InputSerial 999", "call MoneyLayerController.NapTheAction", "wait 0.5", "show Player/LblDiamon"));
            Assert.Contains("dialog: Mã thẻ không hợp lệ", lines);
            // Two refusals are expected: the unpaid 777 and the replay of the already used 888.
            // This is what "adds diamonds once" rests on.
            Assert.Equal(2, lines.Count(l => l == "dialog: Thẻ không hợp lệ hoặc chưa được thanh toán."));
            Assert.Contains("dialog: Nạp thẻ MobiFone 20000đ thành công: +20 GEM.", lines);
            Assert.Contains("PopupMoney(Clone)/Dialog/CARDTab/InputCard/txtCardCode = ", lines);
            // The balance starts at 20 and the single accepted card adds 20, so the label reads
            // 40.
            Assert.Contains("Home/Player/LblDiamon = 40", lines);
            // Only three of the four top-ups are expected to reach the server; the first, without
            // a card code, is stopped in Play with the invalid-code dialog.
            Assert.Equal(3, run.Requests.Count(r => r.StartsWith("request 96")));
        }

        [Fact]
        public void AnSmsPackSendsItsSyntaxToItsNumber()
        {
            using var run = new PlayRun();
            var lines = run.Run(Then(Shop, "click SMS", "click 2#1", "wait 0.2", "click SelectCarrier(Clone)/Dialog/btn2"));
            Assert.Contains("sms: 8298 NAP 20 1", lines);
        }

        [Fact]
        public void AnInAppBuyIsRefusedUnpaidAndAPaidOneAddsTheServersDiamonds()
        {
            using var run = new PlayRun();
            const string buy = "click IAPList/MoneyObject(Clone)/btnClick";
            // The "?dialog" wait makes sure the refusal has been printed before the balance is
            // shown.
            var lines = run.Run(Then(Shop, buy, "?dialog: Giao dịch chưa được thanh toán", "show Player/LblDiamon"));
            Assert.Contains("dialog: Giao dịch chưa được thanh toán", lines);
            Assert.Contains("Home/Player/LblDiamon = 20", lines);
            // Purchase "21" is paid only between the two runs, so the first run sees it unpaid.
            run.Server.PayPurchase("21");
            // Buying the same pack twice in the second run expects one grant and then a refusal
            // again, so a paid purchase is credited only once.
            lines = run.Run(Then(Shop, buy, "?dialog: Bạn đã nhận được 20 GEM.", buy, "?dialog: Giao dịch chưa được thanh toán", "show Player/LblDiamon"));
            Assert.Contains("dialog: Bạn đã nhận được 20 GEM.", lines);
            Assert.Contains("dialog: Giao dịch chưa được thanh toán", lines);
            // 20 from the first run plus the 20 granted gives 40, which shows the balance carried
            // over between runs.
            Assert.Contains("Home/Player/LblDiamon = 40", lines);
        }

        [Fact]
        public void TradingDiamondsChangesBothBalancesByTheRate()
        {
            using var run = new PlayRun();
            // Three trades are tried: 0, 5 and 16 diamonds. The 5 preview reads "+5.000", so one
            // diamond trades for 1,000 gold.
            var lines = run.Run(Then(Shop, "type diamon 0", "call MoneyLayerController.TradeDiamonToGold", "type diamon 5", "show lblXu",
                "call MoneyLayerController.TradeDiamonToGold", "wait 0.5", "show Player", "type diamon 16", "call MoneyLayerController.TradeDiamonToGold", "wait 0.5"));
            Assert.Contains("PopupMoney(Clone)/Dialog/lblXu = +5.000", lines);
            // Gold 50,000 plus 5 × 1,000 gives 55,000, and diamonds drop from 20 to 15.
            Assert.Contains("Home/Player/Money = 55,000", lines);
            Assert.Contains("Home/Player/LblDiamon = 15", lines);
            Assert.Contains("dialog: Bạn không đủ GEM để đổi.", lines);
            // Only two of the three trades are expected to reach the server.
            Assert.Equal(2, run.Requests.Count(r => r.StartsWith("request 75")));
        }

        [Fact]
        public void CashOutListsByTabAndARedeemLowersDiamondsUnlessTooDear()
        {
            using var run = new PlayRun();
            // The first item tab buys the first item, which succeeds. The hot tab's first item is
            // refused as too dear.
            var lines = run.Run(Then(Home, "call HomeController.goToScecen CashOutScene", "wait 1", "show TabCardUI",
                "click Vat Pham", "wait 1", "click ListItemUI/CashOutCell(Clone)", "wait 0.5",
                "click Vat Pham Hot", "wait 1", "show TabItemHotUI", "click ListItemHotUI/CashOutCell(Clone)", "wait 0.5",
                "call CashOutController.goToScecen Home", "wait 0.5", "show Player/LblDiamon"));
            Assert.Equal(new[] { "Thẻ cào 10K", "Thẻ cào 50K" }, Values(lines, "ListCardUI/CashOutCell(Clone)/Name"));
            Assert.Equal(new[] { "Điện thoại" }, Values(lines, "ListItemHotUI/CashOutCell(Clone)/Name"));
            Assert.Contains("dialog: Đổi Áo thun thành công.", lines);
            Assert.Contains("dialog: Bạn không đủ GEM để đổi Điện thoại.", lines);
            // The accepted item takes the balance from 20 down to 5.
            Assert.Contains("Home/Player/LblDiamon = 5", lines);
            // a tab chosen before the card list comes: each list gets its own type
            lines = run.Run(Then(Home, "call HomeController.goToScecen CashOutScene", "?scene: CashOutScene", "click Vat Pham", "wait 1",
                "show TabItemUI", "click The Cao", "wait 1", "show TabCardUI"));
            // With the item tab chosen before the card list arrives, each list must still hold
            // only its own type.
            Assert.Equal(new[] { "Áo thun", "Tai nghe" }, Values(lines, "ListItemUI/CashOutCell(Clone)/Name"));
            Assert.Equal(new[] { "Thẻ cào 10K", "Thẻ cào 50K" }, Values(lines, "ListCardUI/CashOutCell(Clone)/Name"));
        }

        [Fact]
        public void ALuckyCardIsAskedForTheChosenCarrier()
        {
            using var run = new PlayRun();
            // The carrier is chosen before the card info is asked for, and the logged request must
            // carry that choice as "c":"3". The empty-card dialog shows the player has no card to
            // claim.
            var lines = run.Run(Then(Home, "call HomeController.goToScecen CashOutScene", "wait 0.5",
                "call LuckyCardController.ChooseMB", "call LuckyCardController.GetCardInfo", "wait 0.5"));
            Assert.Contains("dialog: Bạn không có thẻ 0đ để nhận.", lines);
            Assert.Contains(run.Requests, r => r.StartsWith("request 85") && r.Contains("\"c\":\"3\""));
        }

        [Fact]
        public void ReloadingTheCaptchaClearsTheAnswerAndAsksForANewOne()
        {
            using var run = new PlayRun();
            var lines = run.Run(Then(Home, "call HomeController.goToScecen CashOutScene", "wait 0.5",
                "type TxtCapCha 1234", "call CapChaController.ReloadCapChaAction", "wait 0.5", "show CapCha"));
            // The typed answer "1234" must be cleared when the captcha is reloaded.
            Assert.Contains("CashOut/CapCha/TxtCapCha = ", lines);
            // The new captcha label must be exactly four digits.
            Assert.Contains(lines, l => Regex.IsMatch(l, @"^CashOut/CapCha/LblCapCha = \d{4}$"));
            Assert.Contains(run.Requests, r => r.StartsWith("request 81"));
        }
    }
}
