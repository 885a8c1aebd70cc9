/*
 * Runs the game through scripted commands to check the lobby: login and quit, the news popups,
 * settings kept over a restart, play with the server gone, and the external links. Each test reads
 * the printed lines, such as "path = value", a bare scene name or "url: ...", and some also check
 * the server's players.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    public class LobbyTests
    {
        const string Login = "call LoginController.LoginAction";

        [Fact]
        public void LoginShowsThePlayerQuitReturnsAndTheSameDeviceGetsTheSamePlayer()
        {
            using var run = new PlayRun();
            // After quitting through the popup's first button, the scene command prints the
            // current scene, expected to be Login, before the second login.
            var lines = run.Run("?scene: Login", Login, "wait 1.5", "show Player",
                "call HomeController.ExitApp", "wait 0.2", "click PopupQuit(Clone)/Dialog/btn1", "wait 0.5", "scene",
                Login, "wait 1", "show Player/UserName");
            Assert.Contains("Home/Player/UserName = Guest1", lines);
            Assert.Contains("Home/Player/Money = 50,000", lines);
            Assert.Contains("Home/Player/LblLevel = Lv 1", lines);
            Assert.Contains("Home/Player/LblDiamon = 20", lines);
            Assert.Contains("Login", lines);
            // The last home line comes from the second login, so the same device gets Guest1 back
            // while the server still holds a single player.
            Assert.Equal("Home/Player/UserName = Guest1", lines.Last(l => l.StartsWith("Home/")));
            Assert.Single(run.Server.Players);
        }

        [Fact]
        public void NewsShowsTheListAndAnItemsContent()
        {
            using var run = new PlayRun();
            // Clicking the item at index 1 opens its detail popup, and the list's item 0 must
            // still show its title.
            var lines = run.Run("?scene: Login", Login, "wait 2", "click listNew/1", "wait 1", "show");
            Assert.Contains("PopupNotification(Clone)/listNew/0/lblTitle = Khai trương máy chủ mới", lines);
            Assert.Contains("PopupDetailNews(Clone)/lblContent = Bắn cá vàng nhận thưởng gấp đôi trong tuần này.", lines);
        }

        [Fact]
        public void SettingsSurviveARestart()
        {
            using var run = new PlayRun();
            // The first Run turns music and effects off; the second Run over the same data must
            // still show both off, with the shark switch untouched.
            run.Run("?scene: Login", Login, "wait 1", "call SettingController.changeSound", "call SettingController.changeEffect");
            var lines = run.Run("?scene: Login", Login, "wait 1", "show Setting");
            Assert.Contains("Home/Setting/_swMusic = off", lines);
            Assert.Contains("Home/Setting/_swEffect = off", lines);
            Assert.Contains("Home/Setting/_swShark = on", lines);
        }

        [Fact]
        public void ASavedPlayerPlaysOfflineAndPlayReachesLoading()
        {
            using var run = new PlayRun();
            run.Run("?scene: Login", Login, "wait 1");
            // Stopping the server after a first login leaves only the saved player for the next
            // login.
            run.Server.Dispose();
            var lines = run.Run("?scene: Login", Login, "wait 1", "show Player/UserName", "call HomeController.PlayAction 2", "wait 0.2", "scene");
            Assert.Contains("Home/Player/UserName = Guest1", lines);
            Assert.Contains("scene: Loading", lines);
            // Once the home screen appears, nothing may fall back to the Login scene, even with no
            // server.
            Assert.DoesNotContain("scene: Login", lines.SkipWhile(l => l != "scene: Home"));
        }

        [Fact]
        public void MiniGameAndFanPageOpenTheirLinks()
        {
            using var run = new PlayRun();
            // The fan page action runs twice, with a pause and a resume after the second call, so
            // the lines show whether that opening sent the game to the background.
            var lines = run.Run("?scene: Login", Login, "wait 1", "call MiniGameComponent.gamebaiAction", "call HomeController.FanPageAction", "wait 1.5",
                "call HomeController.FanPageAction", "wait 0.3", "pause", "resume", "wait 1.2");
            Assert.Contains($"url: http://{run.Address}/gamebai?type=1", lines);
            Assert.Equal(2, lines.Count(l => l == "url: fb://page/100000000000000"));
            // the second time the app went to the background, so the page opened in it: no web page
            Assert.Single(lines, "url: https://www.facebook.com/100000000000000");
        }
    }
}
