/*
 * Plays two game instances, and raw Device clients, against the test server to check a shared
 * table: quick play seating, shots, catches, gun changes, chat, profiles, quitting, top-up and
 * resume. Its last test then checks Table's hit and rotation rules directly. Games take scripts
 * through Send and return their lines from End; Done waits for a game to reach GamePlay before the
 * next step, and Until polls the server's state. Server players, tables and seats are read and
 * changed directly to set up cases such as an empty balance or experience one short of a level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GameServer;
using Xunit;

namespace Tests
{
    public class OnlineTests
    {
        const string Login = "call LoginController.LoginAction", Online = "call HomeController.PlayAction 1";
        /// <summary>
        /// Quick play from Home, carrying on once GamePlay is reached.
        /// </summary>
        static readonly string[] ToTable = { "wait 1", Online, "?scene: GamePlay", "wait 1" };
        // Seat 2's gun is at (4.8, 4.9); every table's first wave opens with a fish rising straight up along x = 4.8.
        const string TapBelowSeat2 = "tap 1440 300";

        /// <summary>Two devices' games at one table: the first makes it (seat 1), the second joins it (seat 2).</summary>
        static (PlayRun.Game a, PlayRun.Game b) Two(PlayRun run)
        {
            PlayRun.Game a = run.Start(), b = run.Start(2);
            a.Send("?scene: Login", Login, "?scene: Home");
            b.Send("?scene: Login", Login, "?scene: Home");
            a.Send(ToTable);
            b.Send(ToTable);
            // Both games are waited on before returning, so callers start with both players
            // seated.
            return (Done(a), Done(b));
        }

        /// <summary>The game once it has run the commands sent so far.</summary>
        static PlayRun.Game Done(PlayRun.Game g) => g.Send("scene", "?GamePlay");

        /// <summary>The game alone at a new table, and another device's player seated beside it (seat 2).</summary>
        static (PlayRun.Game a, Device other) WithDevice(PlayRun run)
        {
            // The other player joins through a raw Device that sends 90, the request whose replies
            // QuickPlayFillsATableBeforeMakingAnother checks.
            var a = run.Start().Send("?scene: Login", Login, "?scene: Home").Send(ToTable);
            var other = new Device(run, 2);
            other.Send(90);
            return (a, other);
        }

        internal static void Until(Func<bool> done)
        {
            // Polls every 100 ms for up to a minute and returns either way, so a timeout shows up
            // later as a failed assertion.
            for (var until = DateTime.UtcNow.AddMinutes(1); !done() && DateTime.UtcNow < until;) Thread.Sleep(100);
        }

        [Fact]
        public void TwoDevicesQuickPlayIntoOneTableAndSeeEachOtherSeated()
        {
            using var run = new PlayRun();
            var (a, b) = Two(run);
            // a sees Guest2 in seat 2, b sees Guest1 in seat 1, and the server's taken seats hold
            // players 1 and 2 in that order.
            var seen = a.Send("wait 1", "show Seat2").End();
            Assert.Contains("Seat2/UserName = Guest2", seen);
            Assert.Contains("Seat1/UserName = Guest1", b.Send("show Seat1").End());
            Assert.Equal(new[] { 1, 2 }, run.Server.TableOf(run.Server.Players[1]).Taken.Select(s => s.Player.Id));
        }

        [Fact]
        public void ATapShootsFromTheSeatInBothGamesForTheGunsPrice()
        {
            using var run = new PlayRun();
            var (a, b) = Two(run);
            a.Send("tap 960 540", "wait 0.3", "show");
            b.Send("wait 0.3", "show");
            List<string> mine = a.End(), theirs = b.End();
            // The bullet at (-4.0, -7.0), below the screen's edge at -5.4, is not the one fired
            // and is left out.
            var bullet = mine.Single(l => l.StartsWith("bullet = ") && l != "bullet = at (-4.0, -7.0)");
            var xy = bullet.Substring(bullet.IndexOf('(') + 1).TrimEnd(')').Split(", ").Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            Assert.InRange(xy[0], -4.8f, 0f);
            // From seat 1's gun at (-4.8, 4.9) to the tap at (0, 0) the slope is -4.9 / 4.8, about
            // -1.02.
            Assert.InRange((xy[1] - 4.9f) / (xy[0] + 4.8f), -1.2f, -0.8f);
            Assert.Single(theirs, l => l.StartsWith("bullet = ") && l != "bullet = at (-4.0, -7.0)");
            // Both games show the shot's 1 coin taken.
            Assert.All(new[] { mine, theirs }, lines => Assert.Contains("Seat1/Money = 49,999", lines));
        }

        [Fact]
        public void ACaughtFishPaysTheShooterInBothGamesAndItsExpRaisesTheLevel()
        {
            using var run = new PlayRun();
            var (a, b) = Two(run);
            var guest2 = run.Server.Players[2];
            // Guest2's experience is set one short of the level, so the catch's experience raises
            // it.
            run.Server.ProfileOf(guest2).Exp = Server.LevelExp - 1;
            var table = run.Server.TableOf(guest2);
            // Seats[1] is seat 2, the one guest2 holds.
            table.Seats[1].Gun = 2;
            // while a wave's first fish is on its way up to the seat
            Until(() => table.Elapsed(run.Server.Now()) % Table.WaveTime is var at && at > 1 && at < 6);
            // The tap below seat 2 at (4.8, -2.4) meets the rising fish.
            Done(b.Send(TapBelowSeat2, "wait 1.5", "show Seat2"));
            a.Send("wait 0.5", "show Seat2");
            List<string> theirs = a.End(), lines = b.End();
            // gun 2 takes 2 blood, all a fish of type 2 has, at 2 a shot; it pays the type's 2 exp times 2
            Assert.Contains("Seat2/Money = 50,002", theirs);
            Assert.Contains("Seat2/Money = 50,002", lines);
            Assert.Contains("dialog: 2", lines);
            // 50,000 less the 2 coin shot, plus 4 paid, is 50,002 in both games and on the server,
            // and the dialog shows 2.
            Assert.Equal(50002, guest2.Money);
        }

        [Fact]
        public void AGunPickedFromTheSeatsPickerShowsInBothGames()
        {
            using var run = new PlayRun();
            var (a, b) = Two(run);
            // the seat's gun, then gun 3's icon, fanned out below it
            Done(b.Send("tap 1440 1010", "wait 0.8", "tap 1178 768", "wait 1", "show Seat2/Gun"));
            a.Send("wait 0.5", "show Seat2/Gun");
            Assert.Contains("Seat2/Gun = gun3", b.End());
            Assert.Contains("Seat2/Gun = gun3", a.End());
            Assert.Equal(3, run.Server.TableOf(run.Server.Players[2]).Seats[1].Gun);
            // Changing gun costs nothing, so the money stays 50,000.
            Assert.Equal(50000, run.Server.Players[2].Money);
        }

        [Fact]
        public void AChatLineShowsInBothGamesAndOneOver100LettersOnlyShowsTheNotice()
        {
            using var run = new PlayRun();
            var (a, b) = Two(run);
            // The chat line is sent, then an emotion, then 101 letters, one over the limit.
            Done(a.Send("call GameLayerController.ChatAction", "type txtChat Chào bạn", "call GameLayerController.SendChatText txtChat", "click emotion2",
                "type txtChat " + new string('a', 101), "call GameLayerController.SendChatText txtChat", "wait 1", "show"));
            b.Send("wait 0.5", "show");
            var mine = a.End();
            Assert.Contains("dialog: Text chat quá dài, text chat phải dưới 100 ký tự", mine);
            // Only two requests starting 86 go out across the three attempts, so the over-long
            // text never reaches the server.
            Assert.Equal(2, run.Requests.Count(r => r.StartsWith("request 86")));
            foreach (var lines in new[] { mine, b.End() })
            {
                Assert.Contains("Seat1/ChatMsg(Clone)/lblMsg = Chào bạn", lines);
                Assert.Contains("ChatTop(Clone) = emotion2", lines);
            }
            // Only the sender's game is checked for the history line, which puts the sender's name
            // before the text.
            Assert.Contains("GameLayerController/DialogChat/chatItem(Clone)/lblMsg = Guest1: Chào bạn", mine);
        }

        [Fact]
        public void TheOtherSeatsProfileOpensWithTheServersDataAndAgainOnceClosed()
        {
            using var run = new PlayRun();
            var (a, other) = WithDevice(run);
            // The diamonds are set on the server after seating, so the popup can only show 7 by
            // asking the server.
            other.Player.Diamon = 7;
            var lines = a.Send("wait 1", "call GameLayerController.ClickPlayer 2", "wait 1", "show PopupPlayer(Clone)",
                "call DialogManager.CloseAction", "wait 1", "call GameLayerController.ClickPlayer 2", "wait 1").End();
            Assert.Contains("PopupPlayer(Clone)/UserName = Guest2", lines);
            Assert.Contains("PopupPlayer(Clone)/numbGold = 50,000", lines);
            Assert.Contains("PopupPlayer(Clone)/Money = 50,000", lines);
            Assert.Contains("PopupPlayer(Clone)/numbDiamond = 7", lines);
            // Each opening sends its own request starting 94, so closing and reopening asks again.
            Assert.Equal(2, run.Requests.Count(r => r.StartsWith("request 94")));
        }

        [Fact]
        public void AShotFromASeatTheGameMissedAsksWhoSitsThere()
        {
            using var run = new PlayRun();
            var a = run.Start().Send("?scene: Login", Login, "?scene: Home").Send(ToTable);
            var other = new Device(run, 2);
            // The player is seated on the server directly, so a's game has not been shown them
            // when their shots arrive.
            run.Server.Sit(other.Player, run.Server.TableOf(run.Server.Players[1]));
            other.Send(1, ("a", "4.8"), ("b", "0"));
            other.Send(1, ("a", "4.8"), ("b", "0"));
            Done(a.Send("wait 1", "show Seat2"));
            // both shots ask; the player is seated once, so leaving and coming back shows the seat again
            other.Send(89);
            Done(a.Send("wait 1"));
            other.Send(90);
            var lines = a.Send("wait 1", "show Seat2").End();
            Assert.Contains(run.Requests, r => r.StartsWith("request 10 "));
            // Guest2 is shown twice: once after the shots, and once after leaving with 89 and
            // coming back with 90.
            Assert.Equal(2, lines.Count(l => l == "Seat2/UserName = Guest2"));
        }

        [Fact]
        public void QuittingGoesHomeWithTheTablesMoneyAndASeatLeftShowsEmpty()
        {
            using var run = new PlayRun();
            var (a, other) = WithDevice(run);
            Done(a.Send("wait 1", "tap 960 540", "wait 0.5", "show Seat2"));
            // Waits until the server has taken the shot's coin before the other player leaves.
            Until(() => run.Server.Players[1].Money == 49999);
            other.Send(89);
            var lines = a.Send("wait 1", "show", "call GameLayerController.QuitAction", "call GameLayerController.YesQuitDialogAction", "?scene: Home",
                "wait 1", "show Player/Money").End();
            Assert.Contains("Seat2/UserName = Guest2", lines);
            // No seat 2 line may appear after the last seat 1 line, so the seat that was left
            // prints nothing.
            Assert.DoesNotContain(lines.Skip(lines.LastIndexOf("Seat1/UserName = Guest1")), l => l.StartsWith("Seat2/"));
            // the bullet may still catch a fish (a one-blood fish pays 1) before the quit
            Assert.Equal(FormattableString.Invariant($"Home/Player/Money = {run.Server.Players[1].Money:#,0}"), lines.Last(l => l.StartsWith("Home/")));
            // Quitting removes the player from the table on the server.
            Assert.Null(run.Server.TableOf(run.Server.Players[1]));
        }

        [Fact]
        public void WithoutTheMoneyAShotOnlyOpensTheTopUpAndItsSms()
        {
            using var run = new PlayRun();
            var a = run.Start().Send("?scene: Login", Login, "?scene: Home").Send(ToTable);
            // The balance is cleared on the server after seating.
            run.Server.Players[1].Money = 0;
            var lines = a.Send("tap 960 540", "wait 1", "show", "call GameLayerController.YesMoneyDialogAction", "wait 0.5").End();
            Assert.Contains(lines, l => l.EndsWith("/lblContent = Bạn không đủ tiền để bắn."));
            Assert.DoesNotContain(lines, l => l.StartsWith("bullet = ") && l != "bullet = at (-4.0, -7.0)");
            // Accepting the dialog opens the top-up text message.
            Assert.Contains("sms: 8398 NAP50 1", lines);
        }

        [Fact]
        public void ResumingAfterAPauseRejoinsTheTable()
        {
            using var run = new PlayRun();
            var lines = run.Start().Send("?scene: Login", Login, "?scene: Home").Send(ToTable)
                .Send("pause", "call GameLayerController.ResumeGame", "?scene: GamePlay", "wait 1", "show Seat1").End();
            // GamePlay is entered twice, at the first join and on resume, and a request starting 9
            // goes out to rejoin.
            Assert.Equal(2, lines.Count(l => l == "scene: GamePlay"));
            Assert.Equal("Seat1/UserName = Guest1", lines.Last(l => l.StartsWith("Seat1/UserName")));
            Assert.Contains(run.Requests, r => r.StartsWith("request 9 "));
        }

        /// <summary>A table seats four; the fifth player gets a table of its own.</summary>
        [Fact]
        public void QuickPlayFillsATableBeforeMakingAnother()
        {
            using var run = new PlayRun();
            var replies = Enumerable.Range(1, 5).Select(i => new Device(run, i).Send(90)).ToList();
            // The first device opens a table (90), the next three join it (88), and the fifth,
            // with four seats taken, opens another (90).
            Assert.Equal(new[] { 90, 88, 88, 88, 90 }, replies.Select(r => (int)r["0"]));
            // Key 8 is the same for devices 1 and 4 and differs for device 5, so it tells the
            // tables apart.
            Assert.Equal(replies[0]["8"], replies[3]["8"]);
            Assert.NotEqual(replies[0]["8"], replies[4]["8"]);
        }

        /// <summary>Each hit takes the gun's number off the blood of the fish's type; a caught fish is caught once; a
        /// fish of a later wave than the one playing is the previous rotation's.</summary>
        [Fact]
        public void AFishDiesWhenTheGunsHitsReachItsTypesBlood()
        {
            var t0 = new DateTime(2026, 1, 1);
            // Rotation holds the four maps playing and Next holds the four to come.
            var t = new Table { Start = t0, Rotation = new[] { "1", "2", "3", "100" }, Next = new[] { "4", "5", "6", "101" } };
            // map 1: fish 1 is of type 2 (2 blood), fish 2 of type 5 (8 blood); gun 6 takes 6
            Assert.Equal((2, false), t.Hit(t0.AddSeconds(3), 1, 1).Value);
            Assert.Equal((2, true), t.Hit(t0.AddSeconds(4), 1, 1).Value);
            Assert.Null(t.Hit(t0.AddSeconds(5), 1, 6));
            // Gun 6 leaves fish 2 with 2 of its 8 blood, and an id that no map has gives null.
            Assert.Equal((5, false), t.Hit(t0.AddSeconds(9), 2, 6).Value);
            Assert.Null(t.Hit(t0.AddSeconds(9), 99, 6));
            // Up to 29 s the current rotation is told as next; by 31 s it is Next.
            Assert.Equal("1#2#3#100", t.ToldNext(t0.AddSeconds(29)));
            Assert.Equal("4#5#6#101", t.ToldNext(t0.AddSeconds(31)));
            var fromWave3 = 600 + 1;
            // Rolling at 121 s makes Next the rotation that plays.
            t.Roll(t0.AddSeconds(121));
            Assert.Equal("4#5#6#101", string.Join("#", t.Rotation));
            // At 122 s the new rotation is in its first wave, so a fish from wave 3 is found in
            // the previous rotation's fourth map, 100.
            Assert.Equal(Fishes.Maps["100"][1], t.Hit(t0.AddSeconds(122), fromWave3, 6).Value.Type);
        }
    }
}
