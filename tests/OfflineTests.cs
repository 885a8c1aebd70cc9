/*
 * Checks the offline fishing scene from end to end, from the route through Loading to the saved
 * state and the hand-back to the server, and verifies the shipped map files with no game running.
 * Play puts the login and the offline play action in front of each script. At reads the
 * coordinates from a printed "path = at (x, y)" line and is internal so other tests can share it.
 * Taps are screen pixels, and the asserted positions put them at x/100 - 9.6 and y/100 - 5.4 in
 * world units.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class OfflineTests
    {
        const string Login = "call LoginController.LoginAction";
        /// <summary>
        /// The route ends one second after PlayAction 2, which leads through Loading to scene
        /// Offline.
        /// </summary>
        static readonly string[] ToOffline = { "?scene: Login", Login, "wait 1.5", "call HomeController.PlayAction 2", "wait 1" };
        // Seat 4's gun is at (4.8, -4.9), and every first wave opens with a fish rising straight up by it.
        const string TapAboveSeat4 = "tap 1440 840", TapUpLeft = "tap 480 800";

        static List<string> Play(PlayRun run, params string[] commands) => run.Run(ToOffline.Concat(commands).ToArray());

        /// <summary>
        /// Expects the line to end in ")"; both numbers are parsed with the invariant culture
        /// because they are written with a dot.
        /// </summary>
        internal static (float x, float y) At(string line)
        {
            var xy = line.Substring(line.IndexOf("at (") + 4).TrimEnd(')').Split(", ");
            return (float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        }

        [Fact]
        public void HomeOfflineGoesThroughLoadingToFishThatSwimInAndLeave()
        {
            using var run = new PlayRun();
            var lines = Play(run, "show", "wait 12", "scene", "show");
            Assert.True(lines.IndexOf("scene: Loading") < lines.IndexOf("scene: Offline"));
            // The scene command prints the bare name Offline, which splits the first show from the
            // one taken 12 seconds later.
            var later = lines.IndexOf("Offline");
            Assert.Contains("Seat4/Money = 50,000", lines);
            Assert.Contains("PlayOffline/backGround = bg_play1", lines);
            // Early on, the fish on x 4.8 is near the bottom edge at -5.4, between -6.2 and -4,
            // and 12 seconds later it is gone.
            Assert.InRange(At(lines.Take(later).First(l => l.StartsWith("fish2(Clone) = at (4.8,"))).y, -6.2f, -4f);
            Assert.DoesNotContain(lines.Skip(later), l => l.StartsWith("fish2(Clone) = at (4.8,"));
            Assert.DoesNotContain(lines, l => l.StartsWith("error"));
        }

        [Fact]
        public void TapsShootFromSeat4AtThePointForTheGunsPriceButNotWithoutMoney()
        {
            using (var run = new PlayRun())
            {
                var lines = Play(run, TapUpLeft, "wait 0.3", "show");
                var (x, y) = At(lines.Single(l => l.StartsWith("bullet = ")));
                Assert.InRange(x, -4.8f, 4f);
                Assert.InRange(y, -4.1f, 2.6f);
                // From the gun at (4.8, -4.9) toward (-4.8, 2.6) the slope is 7.5 / -9.6, about
                // -0.78, and the bullet must lie on that line between the two points.
                Assert.InRange((y + 4.9f) / (x - 4.8f), -0.85f, -0.72f);
                Assert.Contains("Seat4/Money = 49,999", lines);
            }
            // With no server and no saved player the seat has 0 coins, so the tap only shows the
            // out-of-money dialog.
            using (var offline = new PlayRun(withServer: false))
            {
                var lines = Play(offline, TapUpLeft, "wait 0.3", "show");
                Assert.Contains("dialog: Bạn đã hết tiền để bắn", lines);
                Assert.DoesNotContain(lines, l => l.StartsWith("bullet"));
                Assert.Contains("Seat4/Money = 0", lines);
            }
        }

        [Fact]
        public void AHitFishLosesBloodAndACaughtOnePaysCoinsToTheSeat()
        {
            using var run = new PlayRun();
            // The first tap takes 1 of the goldfish's 2 blood, and after the scene line a second
            // tap catches it.
            var lines = Play(run, "wait 2", TapAboveSeat4, "wait 0.5", "show", "scene", TapAboveSeat4, "wait 0.3", "show");
            var first = lines.Take(lines.IndexOf("Offline")).ToList();
            Assert.Contains("Seat4/Money = 49,999", first);
            Assert.Contains(first, l => l.StartsWith("fish2(Clone) = at (4.8,"));
            Assert.DoesNotContain(first, l => l.StartsWith("bullet"));
            // 2 blood at gun 1's 1 coin, twice (the rate)
            Assert.Equal("Seat4/Money = 50,002", lines.Last(l => l.StartsWith("Seat4/Money")));
            // 50,000 less two 1 coin shots, plus the 4 paid, is 50,002; the 4 shows as the coin
            // number's sprite.
            Assert.Contains("money_text/number(Clone) = numberSprite[4]", lines);
        }

        [Fact]
        public void PauseSavesTheOfflineMoneyAndMatch()
        {
            using var run = new PlayRun();
            run.Run("?scene: Login", Login, "wait 1");
            // With the server stopped, the play is offline and its state has to be saved on the
            // device.
            run.Server.Dispose();
            // The second shot comes after the pause, so the saved values reflect only the first.
            Play(run, TapUpLeft, "wait 0.3", "pause", TapUpLeft, "wait 0.3");
            var prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(run.DataDir, "PlayerPrefs.json"))).RootElement;
            // PlayerOffline and MatchOffline are JSON texts stored inside the prefs JSON, so each
            // is parsed a second time.
            var player = JsonDocument.Parse(prefs.GetProperty("PlayerOffline").GetString()).RootElement;
            var match = JsonDocument.Parse(prefs.GetProperty("MatchOffline").GetString()).RootElement;
            Assert.Equal(49999, player.GetProperty("Money").GetDouble());
            Assert.Equal(50000, match.GetProperty("StartMoney").GetDouble());
            Assert.Equal(49999, match.GetProperty("LastMoney").GetDouble());
            Assert.Equal(1, match.GetProperty("FireMoney").GetDouble());
        }

        [Fact]
        public void ExitReturnsHomeWithTheMoneyLeftAndTheNextLoginHandsItToTheServerOnce()
        {
            using var run = new PlayRun();
            var lines = Play(run, TapUpLeft, "wait 0.3", "call PlayOffline.Exit", "wait 1", "show Player/Money");
            Assert.Equal("Home/Player/Money = 49,999", lines.Last(l => l.StartsWith("Home/")));
            run.Server.Players[1].Money -= 3; // spent at an online table after the offline play began
            lines = run.Run("?scene: Login", Login, "wait 2", "show Player/Money");
            // The next login applies the 1 coin spent offline to the server's 49,997, giving
            // 49,996 on both sides.
            Assert.Equal("Home/Player/Money = 49,996", lines.Last(l => l.StartsWith("Home/")));
            Assert.Equal(49996, run.Server.Players[1].Money);
            // A third login must not send the hand-back again, so one request starting 76 is seen
            // in all.
            run.Run("?scene: Login", Login, "wait 2");
            Assert.Single(run.Requests, r => r.StartsWith("request 76"));
        }

        [Fact]
        public void LoadingTimesOutToHomeWhenNoTableComes()
        {
            using var run = new PlayRun(withServer: false);
            // With no server no table comes; after 22 seconds Loading gives up with a dialog and
            // returns Home.
            var lines = run.Run("?scene: Login", Login, "wait 1", "call HomeController.PlayAction 1", "wait 0.5", "show Loading", "wait 22", "scene");
            Assert.Contains(lines, l => l.StartsWith("Loading/textLoading = Loading."));
            // The bar has to move off 0/100 while it waits.
            Assert.Contains(lines, l => l.StartsWith("Loading/bar = ") && l != "Loading/bar = 0/100");
            Assert.Contains("dialog: Tải dữ liệu không thành công. Vui lòng thử lại!", lines);
            // The second-to-last line is the output of the final scene command.
            Assert.Equal("Home", lines[lines.Count - 2]);
        }

        /// <summary>The 51 waves of an order are shipped, with known fish types, and every fish comes in from off the
        /// 19.2 x 10.8 screen by its path and leaves it within the 40 s a fish lives.</summary>
        [Fact]
        public void EveryMapOfTheOrderHasKnownFishThatCrossTheScreen()
        {
            // The ids of one order, joined by '#'; all 51 must differ, and every fourth one, at
            // index 3, 7 and so on, is 100 or above.
            var ids = new MatchOfflineManager().GetRanDomMapOffline().Split('#');
            Assert.Equal(51, ids.Distinct().Count());
            Assert.All(ids.Where((id, i) => i % 4 == 3), id => Assert.True(int.Parse(id) >= 100));
            // Fish type ids from fishtype.json, for checking each map's fish against them.
            var types = ((IList)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets/fishtype.json"))))
                .Cast<IDictionary>().Select(t => Convert.ToInt32(t["id"])).ToList();
            foreach (var id in ids)
            {
                var map = (IDictionary)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "AssetBundles/mapfish/map" + id + ".json")));
                foreach (IDictionary fish in (IList)map["list_fish"])
                {
                    Assert.Contains(Convert.ToInt32(fish["type"]), types);
                    // Map points are in tenths of a unit, so point_x 96 becomes x 9.6, the right
                    // edge.
                    var start = new Vector3(Convert.ToSingle(fish["point_x"]) / 10, Convert.ToSingle(fish["point_y"]) / 10, 0);
                    // Samples the path every 0.1 s from 0 to 40 s, giving 401 points, each marked
                    // true when it is inside the 9.6 by 5.4 half-extents.
                    var on = Enumerable.Range(0, 401).Select(i => start + FishDirection.getNextPos(Convert.ToInt32(fish["direction"]), 0, Convert.ToSingle(fish["speed"]), i / 10f))
                        .Select(p => Math.Abs(p.x) < 9.6f && Math.Abs(p.y) < 5.4f).ToList();
                    // A fish must start off screen, cross the screen at some sample and be off it
                    // again at 40 s.
                    Assert.False(on[0], "map" + id + " starts a fish on screen");
                    Assert.Contains(true, on);
                    Assert.False(on.Last(), "map" + id + " keeps a fish on screen for 40 s");
                }
            }
        }
    }
}
