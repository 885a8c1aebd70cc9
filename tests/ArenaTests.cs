/*
 * Arena-mode integration tests: each builds a PlayRun whose server plays short matches, drives one
 * or two scripted game clients and sometimes raw-protocol Device players, then checks the lines
 * the games print and the server's rooms, tables, seats and players. The helpers chain: AtRooms
 * logs in and opens the room list, InRoom joins from there, Done holds on until the commands sent
 * so far have run, and Match and WithDevice seat a second player and wait for room 1 to reach
 * Status 3. In these tests Status 0 is waiting for players, 2 the countdown, 3 the match and 1 the
 * results. Some tests swap Server.Now for a local clock and advance it by hand, so the room's
 * timing follows that clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Xunit;

namespace Tests
{
    public class ArenaTests
    {
        static void Until(Func<bool> done) => OnlineTests.Until(done);
        const string Login = "call LoginController.LoginAction", Ranking = "show ListPointUI";
        // Seat 2's gun is at (4.8, 4.9); every match's first wave opens with a fish rising straight up along x = 4.8.
        const string TapBelowSeat2 = "tap 1440 300";

        /// <summary>A run whose matches count down 2 s and play a minute.</summary>
        static PlayRun Arena()
        {
            var run = new PlayRun();
            run.Server.ArenaCountdown = 2;
            run.Server.ArenaPlay = 60;
            return run;
        }

        /// <summary>
        /// The steps with a leading ? wait for the named output (the Login scene, then Home, then
        /// ArenaRoomScene), so each following command runs in the scene it needs.
        /// </summary>
        static PlayRun.Game AtRooms(PlayRun run, int game = 1) =>
            run.Start(game).Send("?scene: Login", Login, "?scene: Home", "call HomeController.goToScecen ArenaRoomScene", "?scene: ArenaRoomScene", "wait 1");

        /// <summary>The game seated in room 1 (bet 1, tab TaDien) by its cell.</summary>
        static PlayRun.Game InRoom(PlayRun run, int game = 1) =>
            AtRooms(run, game).Send("call ArenaListRoomController.TaDienSelect", "wait 1", "click 1", "?scene: ArenaGamePlayScene", "wait 1");

        /// <summary>The game once it has run the commands sent so far.</summary>
        static PlayRun.Game Done(PlayRun.Game g) => g.Send("scene", "?Arena");

        /// <summary>
        /// Rooms[0] is the room these tests call room 1; its Id can be changed, and the game's
        /// click then names the new Id, as the 40000 test does.
        /// </summary>
        static Room Room1(PlayRun run) => run.Server.Rooms[0];

        /// <summary>Two games in room 1 (seats 1 and 2) once its match is playing.</summary>
        static (PlayRun.Game a, PlayRun.Game b) Match(PlayRun run)
        {
            var a = Done(InRoom(run));
            var b = Done(InRoom(run, 2));
            // Two seated players start room 1's countdown; Status 3 means the 2 s countdown of
            // Arena has run out and the match is playing, and the extra wait 1 in each game lets
            // both show it.
            Until(() => Room1(run).Status == 3);
            return (Done(a.Send("wait 1")), Done(b.Send("wait 1")));
        }

        /// <summary>The game in room 1 with another device's player beside it (seat 2), the match playing.</summary>
        static (PlayRun.Game a, Device other) WithDevice(PlayRun run)
        {
            var a = Done(InRoom(run));
            var other = new Device(run, 2);
            // Request 18 with field 8 set to 1 is the one the cycle test also uses to seat a
            // device's player, here Guest2 in seat 2 beside the game.
            other.Send(18, ("8", "1"));
            Until(() => Room1(run).Status == 3);
            return (Done(a.Send("wait 1")), other);
        }

        [Fact]
        public void TwoGamesSeeTheRoomsByTabJoinOneAndGetTheCountdownAndTheStart()
        {
            using var run = Arena();
            // This game opens the TabDiaChu list before it picks TaDien, so its lines hold rooms
            // from both tabs, which the first two assertions read.
            var a = AtRooms(run).Send("show TabDiaChu", "call ArenaListRoomController.TaDienSelect", "wait 1", "show TabTaDien", "click 1", "?scene: ArenaGamePlayScene");
            var b = InRoom(run, 2).Send("?dialog: 2s");
            Until(() => Room1(run).Status == 3);
            List<string> mine = a.Send("wait 1", Ranking).End(), theirs = b.Send("wait 1", Ranking).End();
            // -1: the server picks the dearest tab 20 diamonds afford
            Assert.Contains("ArenaRoomScene/TabDiaChu/listDiaChuUI/5/RoomBet = 20", mine);
            Assert.Contains("ArenaRoomScene/TabTaDien/listTaDienUI/4/RoomBet = 10", mine);
            Assert.All(new[] { mine, theirs }, lines =>
            {
                // The countdown dialog reads 2s because Arena sets ArenaCountdown to 2.
                Assert.Contains("dialog: 2s", lines);
                Assert.Contains("ArenaGamePlayScene/ListPointUI/row2/lblName = Guest2", lines);
                Assert.Contains(lines, l => l.StartsWith("ArenaGamePlayScene/ListPointUI/txtTime = 1:2"));
            });
        }

        [Fact]
        public void ACatchRaisesTheShootersPointsAndRanksItFirstInBothGames()
        {
            using var run = Arena();
            var (a, b) = Match(run);
            var guest2 = run.Server.Players[2];
            // Guest2 is put one exp below Server.LevelExp so the catch's exp passes it; dialog: 2
            // is then expected in the shooter's lines only.
            run.Server.ProfileOf(guest2).Exp = Server.LevelExp - 1;
            var table = Room1(run).Table;
            // Seats[1] is seat 2, Guest2's seat, under which the tap lands.
            table.Seats[1].Gun = 2;
            // Holds off until 1 to 6 s into the current wave, the window in which the tap under
            // seat 2 is expected to meet the fish rising along x = 4.8.
            Until(() => table.Elapsed(run.Server.Now()) % Table.WaveTime is var at && at > 1 && at < 6);
            Done(b.Send(TapBelowSeat2, "wait 1.5", Ranking));
            // a is asked for its ranking only after Done has seen b's commands run, so the catch
            // has already happened.
            a.Send("wait 0.5", Ranking);
            List<string> mine = a.End(), theirs = b.End();
            // gun 2 takes type 2's 2 blood in a shot; the catch scores the type's 2 exp times the gun's price 2
            Assert.All(new[] { mine, theirs }, lines =>
            {
                Assert.Contains("ArenaGamePlayScene/ListPointUI/row2/Point = 4", lines);
                Assert.Contains("ArenaGamePlayScene/ListPointUI/row2/lblStt = 1", lines);
            });
            Assert.Contains("dialog: 2", theirs);
            Assert.Equal(4, table.Seats[1].Point);
        }

        [Fact]
        public void AtTheEndBothGamesShowThePointsWinningsAndDiamonds()
        {
            using var run = Arena();
            // A 4 s match ends soon after the start; seat 2 is given 7 points so it wins when the
            // room reaches the results at Status 1.
            run.Server.ArenaPlay = 4;
            var (a, b) = Match(run);
            Room1(run).Table.Seats[1].Point = 7;
            Until(() => Room1(run).Status == 1);
            foreach (var lines in new[] { a.Send("wait 1", "show MatchDetailUI").End(), b.Send("wait 1", "show MatchDetailUI").End() })
            {
                Assert.Contains("ArenaGamePlayScene/MatchDetailUI/player1/lblName = Guest2", lines);
                Assert.Contains("ArenaGamePlayScene/MatchDetailUI/player1/lblPoint = +7", lines);
                // Both start with 20 diamonds and room 1's bet is 1: as Winnings(10, {3, 1}) gives
                // +10 and -10 in the last test, the winner gains the bet and the loser pays it, so
                // Guest2 ends on 21 and Guest1 on 19.
                Assert.Contains("ArenaGamePlayScene/MatchDetailUI/player1/lblWinMoney = +1", lines);
                Assert.Contains("ArenaGamePlayScene/MatchDetailUI/player2/lblMoney = 19", lines);
                Assert.Contains("ArenaGamePlayScene/MatchDetailUI/player2/lblWinMoney = -1", lines);
            }
            Assert.Equal(new[] { 19.0, 21.0 }, new[] { 1, 2 }.Select(id => run.Server.Players[id].Diamon));
        }

        [Fact]
        public void QuittingMidMatchAndLoggingInAgainRejoinsTheRunningMatch()
        {
            using var run = Arena();
            var (a, other) = WithDevice(run);
            // Ending game a is the quit mid-match; the game started next logs in as Guest1 and is
            // expected to reach the arena table, not Home.
            a.End();
            var lines = run.Start().Send("?scene: Login", Login, "?scene: ArenaGamePlayScene", "wait 1", Ranking, "show Seat1",
                "pause", "call ArenaGamePlayController.ResumeGame", "?scene: ArenaGamePlayScene").End();
            Assert.Equal(2, run.Requests.Count(r => r.StartsWith("request 21 ")));
            Assert.Contains("ArenaGamePlayScene/ListPointUI/row1/lblName = Guest1", lines);
            Assert.Contains("Seat1/UserName = Guest1", lines);
            // Still Status 3: neither the quit nor the pause and resume ended the match.
            Assert.Equal(3, Room1(run).Status);

            // With the server gone, logging in again reaches Home and must not leave the Vào
            // bàn... dialog on screen.
            run.Server.Dispose();
            lines = run.Run("?scene: Login", Login, "?scene: Home", "wait 1");
            Assert.DoesNotContain("dialog: Vào bàn...", lines);
        }

        [Fact]
        public void JoiningARoomWithTooFewDiamondsOpensTheTopUp()
        {
            using var run = Arena();
            // click 7 picks a VIP room the player's 20 diamonds cannot pay for; the game stays in
            // ArenaRoomScene with the top-up popup and the server seats no one.
            var lines = AtRooms(run).Send("call ArenaListRoomController.VipSelect", "wait 1", "click 7", "wait 1", "show").End();
            Assert.Contains(lines, l => l.StartsWith("PopupMoney(Clone)/Dialog/"));
            Assert.Equal("ArenaRoomScene", lines.Last(l => l.StartsWith("scene: ")).Substring(7));
            Assert.Null(run.Server.TableOf(run.Server.Players[1]));
        }

        [Fact]
        public void WithoutTheBetAtTheNextCountdownThePlayerIsSentHomeToTopUp()
        {
            using var run = Arena();
            var a = Done(InRoom(run));
            // Set after joining, so the player already sits but holds less than room 1's bet of 1
            // when the second seat fills and the countdown starts.
            run.Server.Players[1].Diamon = 0.5;
            new Device(run, 2).Send(18, ("8", "1"));
            var lines = a.Send("?scene: Home", "wait 1", "show").End();
            Assert.Contains("dialog: Số tiền hiện tại không đủ để tham gia thách đấu.", lines);
            Assert.Contains(lines, l => l.StartsWith("PopupMoney(Clone)/Dialog/"));
            Assert.Equal(0, run.Server.Players[1].MatchId);
        }

        [Fact]
        public void APlayerLeavingTheCountdownShowsAndWaitingReturnsThenQuittingGoesToTheRooms()
        {
            using var run = Arena();
            // A 30 s countdown leaves time for the other player to leave while it runs.
            run.Server.ArenaCountdown = 30;
            var a = Done(InRoom(run));
            var other = new Device(run, 2);
            other.Send(18, ("8", "1"));
            a.Send("?dialog: 30s", "wait 0.5");
            // Request 89 takes the device's player off the table during the countdown.
            other.Send(89);
            var lines = a.Send("wait 1", "show canvans", "wait 3", "show", "call ArenaGamePlayController.QuitAction", "call ArenaGamePlayController.YesQuitDialogAction",
                "?scene: ArenaRoomScene", "wait 1", "show Player").End();
            Assert.Contains("ArenaGamePlayScene/canvans/notification(Clone)/lblContent = Người chơi Guest2 thoát khỏi bàn chơi.", lines);
            // Only lines from the last leave notice on are checked: after it the game must show
            // the waiting notice and neither the match-start popup nor anything of seat 2.
            var waiting = lines.Skip(lines.FindLastIndex(l => l.Contains("thoát khỏi"))).ToList();
            Assert.Contains("ArenaGamePlayScene/canvans/notification(Clone)/lblContent = Chờ người chơi khác vào bàn.", waiting);
            Assert.DoesNotContain(waiting, l => l.StartsWith("ArenaGamePlayScene/PopupMatchStart/") || l.StartsWith("Seat2/"));
            // Still 20 diamonds after quitting: nothing was taken for a match that never started.
            Assert.Contains("ArenaRoomScene/Player/LblDiamon = 20", lines);
            Assert.Null(run.Server.TableOf(run.Server.Players[1]));
        }

        [Fact]
        public void ACountdownStartedAgainCountsBySeconds()
        {
            using var run = Arena();
            run.Server.ArenaCountdown = 30;
            // The server reads its time from this local clock, which moves only where the test
            // adds seconds.
            var clock = DateTime.UtcNow;
            run.Server.Now = () => clock;
            var a = Done(InRoom(run));
            var other = new Device(run, 2);
            other.Send(18, ("8", "1"));
            // 1.1 s lets the room, with two seated, go into its countdown, as the cycle test's
            // first Step shows.
            clock = clock.AddSeconds(1.1);
            Done(a.Send("?dialog: 30s", "wait 1.5"));
            // the other player leaves and sits again: the popup's countdown starts over and ticks once a second
            other.Send(89);
            // Status 0: the room is back to waiting for players before the device sits again.
            Until(() => Room1(run).Status == 0);
            other.Send(18, ("8", "1"));
            clock = clock.AddSeconds(1.1);
            var lines = a.Send("?dialog: 30s", "wait 1.3", "show PopupMatchStart").End();
            Assert.Equal("ArenaGamePlayScene/PopupMatchStart/CounterTime = 29s", lines.Last(l => l.Contains("/CounterTime = ")));
        }

        [Fact]
        public void TheSyncSetsTheRankingAndTheSeatsBudgets()
        {
            using var run = Arena();
            run.Server.ArenaSync = 1;
            var (a, other) = WithDevice(run);
            var seat = Room1(run).Table.Seats[1];
            // No catch happens, so these server-side values can reach the game only through the
            // sync.
            seat.Point = 9;
            seat.Fire = 500;
            var lines = a.Send("wait 2", Ranking, "show Seat2/Money").End();
            Assert.Contains("ArenaGamePlayScene/ListPointUI/row2/Point = 9", lines);
            Assert.Contains("ArenaGamePlayScene/ListPointUI/row2/lblStt = 1", lines);
            // Seat 2's Fire is shown as its Money in the game.
            Assert.Contains("Seat2/Money = 500", lines);
        }

        [Fact]
        public void AShotFromASeatTheGameMissedAsksWhoSitsThereAndRanksThem()
        {
            using var run = Arena();
            var (a, other) = WithDevice(run);
            var third = new Device(run, 3);
            // Sit seats Guest3 on the server alone, so the game first learns of seat 3 from its
            // shots.
            run.Server.Sit(third.Player, Room1(run).Table);
            Room1(run).Table.Seats[2].Fire = 10;
            third.Send(1, ("a", "0"), ("b", "0"));
            third.Send(1, ("a", "0"), ("b", "0"));
            var lines = a.Send("wait 1", "show Seat3", Ranking).End();
            // Request 10 is the game asking who sits at the unknown seat.
            Assert.Contains(run.Requests, r => r.StartsWith("request 10 "));
            Assert.Contains("Seat3/UserName = Guest3", lines);
            // both shots ask; the player is ranked once
            Assert.Single(lines, l => l.StartsWith("ArenaGamePlayScene/ListPointUI/row") && l.EndsWith("/lblName = Guest3"));
        }

        [Fact]
        public void ARoomWithAnIdPast32767IsListedAndJoined()
        {
            using var run = Arena();
            // 40000 is past 32767, the largest 16-bit signed value, yet the room must still be
            // listed and joined by that id.
            Room1(run).Id = 40000;
            var lines = AtRooms(run).Send("call ArenaListRoomController.TaDienSelect", "wait 1", "click 40000", "wait 2", "scene").End();
            Assert.Contains("scene: ArenaGamePlayScene", lines);
        }

        [Fact]
        public void AtTheArenaTableChatProfilesAndGunsWork()
        {
            using var run = Arena();
            var (a, other) = WithDevice(run);
            // Request 86 carries the chat text Chào, which the game must show in seat 2's bubble.
            other.Send(86, ("2", "Chào"));
            // the own seat's gun (seat 1, top left), then gun 3's icon fanned out below it
            var lines = a.Send("wait 0.5", "show Seat2/ChatMsg(Clone)", "call ArenaGamePlayController.ClickPlayer 2", "wait 1", "show PopupPlayer(Clone)",
                "tap 480 1010", "wait 0.8", "tap 218 768", "wait 1", "show Seat1/Gun").End();
            Assert.Contains("Seat2/ChatMsg(Clone)/lblMsg = Chào", lines);
            Assert.Contains("PopupPlayer(Clone)/UserName = Guest2", lines);
            Assert.Contains("Seat1/Gun = gun3", lines);
            Assert.Equal(3, Room1(run).Table.Seats[0].Gun);
            // Switching guns leaves the seat's arena budget at Server.ArenaFire.
            Assert.Equal(Server.ArenaFire, Room1(run).Table.Seats[0].Fire);
        }

        /// <summary>The cycle: a countdown once two sit, play, results paying only those who played (a late joiner
        /// watches) with winnings that sum to zero; at the next countdown one without the bet stands up.</summary>
        [Fact]
        public void ARoomCountsDownPlaysAndPaysOnlyItsPlayersThenSeatsOutOneWithoutTheBet()
        {
            using var run = new PlayRun();
            var clock = DateTime.UtcNow;
            run.Server.Now = () => clock;
            var room = Room1(run);
            Device b = new Device(run, 2), c = new Device(run, 3), d = new Device(run, 4), poor = new Device(run, 5);
            poor.Player.Diamon = 0;
            // With 0 diamonds both join requests, with field 8 empty and with 1, get 2 in reply
            // field 1 and seat no one, as the Taken count of 2 below confirms.
            Assert.Equal(2, (int)poor.Send(18, ("8", ""))["1"]);
            Assert.Equal(2, (int)poor.Send(18, ("8", "1"))["1"]);
            b.Send(18, ("8", "1"));
            // An empty field 8 still seats c in room 1 beside b.
            c.Send(18, ("8", ""));
            Assert.Equal(2, room.Table.Taken.Count());
            // Each Step moves the fake clock by the given seconds, then waits for the status; the
            // steps below walk 2, 3, 1 and back to 2.
            void Step(double seconds, int status) { clock = clock.AddSeconds(seconds); Until(() => room.Status == status); Assert.Equal(status, room.Status); }
            Step(1.1, 2);
            Step(10, 3);
            d.Send(18, ("8", ""));
            // d sits down during the match and only watches, so the results below neither charge
            // nor pay d.
            Assert.True(room.Table.Seats[2].Watch);
            room.Table.Seats[1].Point = 5;
            // Seat 2 (c) leads with 5 points; after 90 s b pays 1, c gains 1 and d keeps 20.
            Step(90, 1);
            Assert.Equal(new[] { 19.0, 21.0, 20.0 }, new[] { b, c, d }.Select(x => x.Player.Diamon));
            b.Player.Diamon = 0;
            // b now lacks the bet, so at the next countdown b is stood up and only c and d stay
            // seated.
            Step(10, 2);
            Assert.Equal(new[] { c.Player, d.Player }, room.Table.Taken.Select(s => s.Player));
            Assert.Equal(0, b.Player.MatchId);
        }

        /// <summary>Places on equal points split their shares; the winnings sum to zero.</summary>
        [Fact]
        public void WinningsSplitTiedPlacesAndSumToZero()
        {
            // Results follow the input order, not the ranking: the 5 gets -7.5, the 0 gets -10,
            // the two 9s share 17.5 as 8.75 each, and the four add to 0.
            Assert.Equal(new[] { -7.5, 8.75, 8.75, -10 }, Room.Winnings(10, new[] { 5, 9, 9, 0 }));
            Assert.Equal(new[] { 10.0, -10 }, Room.Winnings(10, new[] { 3, 1 }));
        }
    }
}
