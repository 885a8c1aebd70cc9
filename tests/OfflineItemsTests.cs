/*
 * Drives the game into the offline scene and checks seat 4's gun picker, the lightning, bomb and
 * bait items, the item shop, the free coin counter and the menu. Play puts the route to scene
 * Offline in front of each script, so every test starts there with 50,000 coins. Taps and drags
 * are screen pixels; by the positions asserted here they map to world units as x/100 - 9.6 and
 * y/100 - 5.4, so Shot at (1440, 840) lands at (4.8, 3.0), straight above the gun at (4.8, -4.9).
 * At reads the coordinates from the last printed line that starts with a given path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Scene Offline's guns, items, item shop, free coins and menu. Every first wave opens with two fish rising
    /// side by side from the bottom: a goldfish (2 blood) straight over seat 4's gun at x 4.8 and a small fish (1 blood)
    /// at x 6.6.</summary>
    public class OfflineItemsTests
    {
        static readonly string[] ToOffline = { "?scene: Login", "call LoginController.LoginAction", "wait 1.5", "call HomeController.PlayAction 2", "?scene: Offline" };
        /// <summary>
        /// GunUp at (6.0, -5.0) and GunDown at (3.6, -5.0) sit right and left of the gun; Shop
        /// opens the item shop.
        /// </summary>
        const string Shot = "tap 1440 840", GunUp = "tap 1560 40", GunDown = "tap 1320 40", Shop = "call PlayOffline.ShopAction";

        static List<string> Play(PlayRun run, params string[] commands) => run.Run(ToOffline.Concat(commands).ToArray());

        /// <summary>
        /// Takes the last matching line, so a later show wins over earlier ones; the parse uses the
        /// invariant culture because the lines write decimals with a dot.
        /// </summary>
        static (float x, float y) At(List<string> lines, string start)
        {
            var line = lines.Last(l => l.StartsWith(start));
            // For "x = at (4.8, -4.9)" this keeps "4.8, -4.9" and splits it at the comma and
            // space.
            var xy = line.Substring(line.IndexOf("at (") + 4).TrimEnd(')').Split(", ");
            return (float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        }

        [Fact]
        public void PlusAndMinusChangeTheGunBetween1And6AndTheShotPriceAndTheGunOpensItsPicker()
        {
            using var run = new PlayRun();
            // Six presses starting from gun 1 are one more than it takes to reach gun 6, so the
            // last press meets the top of the range.
            var steps = Enumerable.Repeat(new[] { GunUp, "wait 0.1" }, 6).SelectMany(s => s);
            var lines = Play(run, new[] { "wait 2.5" }.Concat(steps).Concat(new[] { "show Seat4/Gun", Shot, "wait 0.2", "show Seat4/Money",
                GunDown, "wait 0.2", "tap 1440 80", "wait 0.8", "show Seat4" }).ToArray());
            Assert.Contains("Seat4/Gun = gun6", lines);
            // One shot with gun 6 takes 30 off the 50,000.
            Assert.Contains("Seat4/Money = 49,970", lines);
            // GunDown goes back to gun 5, and the tap at (4.8, -4.6) on the gun opens the picker;
            // only the lines from the last gun 5 line onward are kept.
            var picker = lines.Skip(lines.LastIndexOf("Seat4/Gun = gun5")).ToList();
            Assert.Contains("Seat4/ChangeGun/gunIcon5 = at (4.8, -4.9)", picker);
            var (x, y) = At(picker, "Seat4/ChangeGun/gunIcon1");
            // Gun 5's icon sits on the gun itself, and gun 1's lies 3.6 to 3.8 units from it,
            // fanned around the gun.
            Assert.InRange(Math.Sqrt((x - 4.8) * (x - 4.8) + (y + 4.9) * (y + 4.9)), 3.6, 3.8);
        }

        [Fact]
        public void LightningWithAnItemChainsToTheFishNearTheOneShotAndWithoutOneDoesNothing()
        {
            using var run = new PlayRun();
            // The first LightningAction runs with no item bought, so its shot is a plain one; the
            // item is bought in the shop before the second.
            var lines = Play(run, "wait 2", "call PlayOffline.LightningAction", Shot, "wait 0.4", "show Seat4/Money",
                Shop, "wait 0.1", "click Lightning", "click btnBuy", "call PlayOffline.LightningAction", Shot, "wait 0.3", "show", "wait 1", "show Seat4/Money");
            // The first shot's money line, 50,000 less 1, splits the lines into before and after
            // the purchase.
            var first = lines.IndexOf("Seat4/Money = 49,999");
            Assert.DoesNotContain(lines.Take(first), l => l.StartsWith("lighting"));
            // The bought strike runs from one fish to the other and uses up the single item.
            Assert.Contains("lighting(Clone) = fish2(Clone) -> fish1(Clone)", lines.Skip(first));
            Assert.Contains("PlayOffline/ItemLight/LblNumbLight = 0", lines.Skip(first));
            // 1 + 1 shot; the goldfish's 2 blood at 1 a bullet, the small fish's 1 at 4 a strike, twice (the rate)
            Assert.Equal("Seat4/Money = 50,010", lines.Last(l => l.StartsWith("Seat4/Money")));
        }

        [Fact]
        public void ABombDroppedOnFishCatchesThoseInItsRadiusAndPays()
        {
            using var run = new PlayRun();
            run.Run("?scene: Login", "call LoginController.LoginAction", "wait 1");
            // Diamonds are set on the server player after the first login, so the shop purchase
            // that follows has some to spend.
            run.Server.Players[1].Diamon = 30;
            // The drop at (5.7, -3.2) falls between the goldfish at x 4.8 and the small fish at x
            // 6.6.
            var lines = Play(run, "wait 1", Shop, "wait 0.1", "click btnBuy", "wait 1.2", "drag Bomb 1530 220", "wait 1", "show PlayOffline/ItemBomd", "show Seat4/Money");
            Assert.Contains("PlayOffline/ItemBomd/LblNumbBomd = 0", lines);
            // 2 + 1 blood at 4 a bomb, twice
            Assert.Equal("Seat4/Money = 50,024", lines.Last(l => l.StartsWith("Seat4/Money")));
        }

        [Fact]
        public void BaitDrawsTheSmallFishAroundIt()
        {
            using var run = new PlayRun();
            // The bait is dropped at (4.2, -2.4), near the fish rising over the gun; five seconds
            // later that fish must still be within 4 units of it.
            var lines = Play(run, "wait 1", Shop, "wait 0.1", "click MoiCau", "click btnBuy", "wait 0.5", "drag Bait 1380 300", "wait 5", "show");
            Assert.Contains("PlayOffline/ItemFood/LblNumbFood = 0", lines);
            var (x, y) = At(lines, "fish2(Clone)");
            var food = At(lines, "food(Clone)");
            // it circles inside the bait's reach (2 and the fish's own size); it would be 6 units further up by now
            Assert.InRange(Math.Sqrt((x - food.x) * (x - food.x) + (y - food.y) * (y - food.y)), 0, 4);
        }

        [Fact]
        public void TheShopSellsForDiamondsOrSaysThereAreTooFewAndTheCountOutlastsExitAndARestart()
        {
            using var run = new PlayRun();
            // MoiCau costs 20 and the player holds 20 diamonds; after that purchase the bomb is
            // tried with none left.
            var lines = Play(run, Shop, "wait 0.1", "click MoiCau", "show popupShop", "click btnBuy", "show popupShop", "click Bomd", "click btnBuy", "wait 0.2",
                "show PlayOffline", "call PlayOffline.Exit", "wait 1");
            // The first line showing one item held divides the lines into before and after the
            // purchase.
            var bought = lines.IndexOf("PlayOffline/popupShop/Dialog/lblNumb = Hiện có: 1");
            Assert.Contains("PlayOffline/popupShop/Dialog/lblPrice = 20", lines.Take(bought));
            Assert.Contains("PlayOffline/popupShop/Dialog/lblPlayerDiamon = 20", lines.Take(bought));
            Assert.Contains("PlayOffline/popupShop/Dialog/lblPlayerDiamon = 0", lines.Skip(bought));
            Assert.Contains("dialog: Bạn không đủ tiền để mua item", lines.Skip(bought));
            Assert.Contains("PlayOffline/ItemBomd/LblNumbBomd = 0", lines.Skip(bought));
            // A new Run after Exit must still show the bait bought earlier.
            lines = Play(run, "wait 0.5", "show PlayOffline/ItemFood");
            Assert.Equal("PlayOffline/ItemFood/LblNumbFood = 1", lines.Last(l => l.StartsWith("PlayOffline/")));
        }

        [Fact]
        public void TheFreeCoinCounterRefusesEarlyPaysItsStepAtZeroAndGoesOnAfterARestart()
        {
            using var run = new PlayRun();
            // The prefs file is written before any run, so its directory has to exist first.
            Directory.CreateDirectory(run.DataDir);
            // TimeOnline 297 leaves the counter 3 seconds from its end, shown as 00:01 to 00:03
            // once the scene is up.
            File.WriteAllText(Path.Combine(run.DataDir, "PlayerPrefs.json"), "{\"TimeOnline\":297}");
            var lines = Play(run, "wait 0.5", "show giftShop", "click giftShop", "wait 3", "show giftShop", "click giftShop", "wait 0.5", "show PlayOffline/giftShop",
                "show Seat4/Money", "call PlayOffline.Exit", "wait 1");
            Assert.Matches("^PlayOffline/giftShop/lblTime = 00:0[123]$", lines.First(l => l.Contains("lblTime")));
            // The early click may log no payment before the counter reaches 00:00.
            Assert.DoesNotContain("log: GetFreecointimeOnline100", lines.Take(lines.IndexOf("PlayOffline/giftShop/lblTime = 00:00")));
            Assert.Contains("PlayOffline/giftShop/lblTime = 10:00", lines);
            // At zero the click pays 100, giving 50,100, and the counter starts over at 10:00.
            Assert.Contains("Seat4/Money = 50,100", lines);
            // After a restart the counter carries on a few seconds under 10:00 and pays nothing
            // more.
            lines = Play(run, "wait 1.5", "show PlayOffline/giftShop", "show Seat4/Money");
            Assert.Matches("^PlayOffline/giftShop/lblTime = 09:5[0-9]$", lines.Last(l => l.Contains("lblTime")));
            Assert.Equal("Seat4/Money = 50,100", lines.Last(l => l.StartsWith("Seat4/Money")));
        }

        [Fact]
        public void TheMenuOpensItsItemsAroundItAndHidesThemOnTheNextTap()
        {
            using var run = new PlayRun();
            // Tapping (1860, 540) lands on the menu at (9.0, 0.0), and the second tap closes it.
            var lines = Play(run, "tap 1860 540", "wait 0.5", "show Menu", "tap 1860 540", "wait 0.5", "show Menu");
            var open = lines.IndexOf("PlayOffline/Menu/btnShop = at (8.5, 1.0)");
            // When the menu is open, its buttons lie left of it: btnMoney and btnExit are listed
            // right after btnShop, with the menu itself last.
            Assert.Equal(new[] { "PlayOffline/Menu/btnMoney = at (8.0, 0.4)", "PlayOffline/Menu/btnExit = at (8.0, -0.4)", "PlayOffline/Menu = at (9.0, 0.0)" },
                lines.Skip(open + 1).Take(3));
            Assert.Equal("PlayOffline/Menu = at (9.0, 0.0)", lines.Last(l => l.StartsWith("PlayOffline/Menu")));
            Assert.DoesNotContain(lines, l => l.StartsWith("error"));
        }
    }
}
