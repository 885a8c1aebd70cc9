/*
 * Drives the whole game through scripted command strings in a PlayRun and checks the popups opened
 * from the home screen: the free gold list, the Facebook missions and the partner account, plus
 * one direct call into AppConfig. Each test passes commands to Run and asserts on the lines it
 * returns, shaped as "path = value", "dialog: ..." or "url: ...", and on the server's recorded
 * requests and players. A second Run on the same PlayRun stands for a restart over the same data,
 * which is how these tests see what was kept.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class HomePopupsTests
    {
        /// <summary>
        /// Each script logs in through this call once the Login scene is reached, and a wait always
        /// follows before any home action.
        /// </summary>
        const string Login = "call LoginController.LoginAction";
        /// <summary>
        /// Path prefix of the daily cells in the free gold popup; several assertions pick out lines
        /// that begin with it.
        /// </summary>
        const string Cell = "PopupFreeGold(Clone)/listDayUI/FreeCell(Clone)";

        [Fact]
        public void FreeGoldPaysAClaimableRewardOnceAndShowsItClaimed()
        {
            using var run = new PlayRun();
            // The popup is opened and a day cell claimed, then it is closed, opened again and the
            // same cell clicked a second time, so that second click has to pay nothing.
            var lines = run.Run("?scene: Login", Login, "wait 1.5", "call HomeController.GiftCodeAction", "wait 1", "show PopupFreeGold(Clone)",
                "click listDayUI/FreeCell(Clone)", "wait 1", "show Player/Money", "click PopupFreeGold(Clone)/Dialog/btnClose", "wait 0.5",
                "call HomeController.GiftCodeAction", "wait 1", "show listDayUI", "click listDayUI/FreeCell(Clone)", "wait 1", "show Player/Money");
            // The first two lines under the cell must show it claimable before its day 1 title;
            // day 7 and a 60 minute cell in the hourly list must be listed too.
            Assert.Equal(new[] { Cell + "/Done = Nhận", Cell + "/Title = Ngày 1" }, lines.Where(l => l.StartsWith(Cell)).Take(2));
            Assert.Contains(Cell + "/Title = Ngày 7", lines);
            Assert.Contains("PopupFreeGold(Clone)/listGioUI/FreeCell(Clone)/Title = 60 phút", lines);
            Assert.Contains("dialog: Bạn nhận được 1,000 vàng.", lines);
            Assert.Contains(Cell + "/Status = Đã nhận", lines);
            // 50,000 at login plus the 1,000 claimed gives 51,000, and only one request starting
            // 63 may go out, so the repeated click leaves the money there.
            Assert.Equal("Home/Player/Money = 51,000", lines.Last(l => l.StartsWith("Home/Player/Money")));
            Assert.Single(run.Requests, r => r.StartsWith("request 63"));
        }

        [Fact]
        public void HomeGetsItsRepliesBackOnceFreeGoldCloses()
        {
            using var run = new PlayRun();
            // Nothing is claimed here: the popup is only closed before another home action, whose
            // popup must still open.
            var lines = run.Run("?scene: Login", Login, "wait 1.5", "call HomeController.GiftCodeAction", "wait 1",
                "click PopupFreeGold(Clone)/Dialog/btnClose", "wait 0.5", "call HomeController.Bai68Action", "wait 1", "show PopupSyncIxvetro(Clone)");
            // The content text is empty; the line only has to be present to show that the reply
            // reached the home screen.
            Assert.Contains("PopupSyncIxvetro(Clone)/Dialog/contentText = ", lines);
        }

        [Fact]
        public void FacebookMissionsPayOnceAndStayDoneAfterARestart()
        {
            using var run = new PlayRun();
            // With this id set the link succeeds, as the dialog below checks; the next test leaves
            // it unset.
            run.Env["FACEBOOK_USER_ID"] = "100012345";
            // ShareFbAction runs twice, and the second run must not pay again.
            var lines = run.Run("?scene: Login", Login, "wait 1.5", "call HomeController.MissionAction", "call MissionController.SyncFbAccount", "wait 0.5",
                "call MissionController.ShareFbAction", "wait 0.5", "call MissionController.InvitedFbAction", "wait 0.5",
                "call MissionController.ShareFbAction", "wait 0.5", "show Player/Money");
            Assert.Contains("dialog: Liên kết Facebook thành công, bạn nhận được 10,000 vàng.", lines);
            // 67,000 is 17,000 above the 50,000 start, of which 10,000 is the link's reward.
            Assert.Contains("Home/Player/Money = 67,000", lines);
            // A second Run logs in again and reopens the missions, which must still show three of
            // them done.
            lines = run.Run("?scene: Login", Login, "wait 1.5", "call HomeController.MissionAction", "wait 0.2", "show PopupMission");
            Assert.Equal(3, lines.Count(l => l.EndsWith("MissionStatus = Hoàn Thành")));
            Assert.Equal(3, run.Requests.Count(r => r.StartsWith("request 14") || r.StartsWith("request 15")));
        }

        [Fact]
        public void AFailedFacebookLinkIsNotMarkedDoneWhenTheMissionsReopen()
        {
            using var run = new PlayRun();
            // No FACEBOOK_USER_ID is set here, so the link attempt fails; the popup is then closed
            // and reopened to check that the attempt did not leave the mission marked done.
            var lines = run.Run("?scene: Login", Login, "wait 1.5", "call HomeController.MissionAction", "call MissionController.SyncFbAccount", "wait 0.5",
                "click PopupMission/Dialog/btnClose", "wait 0.5", "call HomeController.MissionAction", "wait 0.2", "show PopupMission/Dialog/SyncFBObject");
            // The last MissionStatus line is the one shown after the reopen.
            Assert.Equal("Home/PopupMission/Dialog/SyncFBObject/MissionStatus = Chưa xong", lines.Last(l => l.Contains("MissionStatus")));
        }

        [Fact]
        public void APartnerAccountRegistersAndLogsInFromAnotherDevice()
        {
            using var run = new PlayRun();
            // The first registration uses a three-letter name, below the 5 to 32 rule, and is
            // refused; retyping only the name as player68 keeps both passwords, and that attempt
            // succeeds.
            var lines = run.Run("?scene: Login", Login, "wait 1.5", "call HomeController.Bai68Action", "wait 1", "call Vip68Component.RegisterAction",
                "type txtUserName abc", "type txtPass secret1", "type txtRepass secret1", "call LoginVip68Controller.registerAction", "wait 0.3",
                "type txtUserName player68", "call LoginVip68Controller.registerAction", "wait 1", "show Popupbai68(Clone)");
            Assert.Contains("dialog: Tên đăng nhập phải bao gồm từ 5 đến 32 ký tự.", lines);
            Assert.Contains("Popupbai68(Clone)/Dialog/txtUserName = player68", lines);
            Assert.Contains("Popupbai68(Clone)/Dialog/txtMoney = +0 GEM", lines);
            // The refused name has to be caught before any request goes out, because only one
            // request starting 37 is seen.
            Assert.Single(run.Requests, r => r.StartsWith("request 37"));

            // Removing the saved device id makes the next Run log in as a different device, which
            // the two server players at the end confirm.
            File.Delete(Path.Combine(run.DataDir, "device-id"));
            // A wrong password, secret2, is refused first; secret1 from the registration then logs
            // in.
            lines = run.Run("?scene: Login", Login, "wait 1.5", "call HomeController.Bai68Action", "wait 1", "call Vip68Component.LoginAction",
                "type txtUserName player68", "type txtPass secret2", "call LoginVip68Controller.LoginAction", "wait 1",
                "type txtPass secret1", "call LoginVip68Controller.LoginAction", "wait 1", "show Popupbai68(Clone)/Dialog/txtUserName",
                "call ChuyenGemComponent.OpenGameSolrenex", "call HomeController.ChuyenGemAction", "wait 0.2", "call ChuyenGemComponent.ChuyenGemAction", "wait 0.2");
            Assert.Contains("dialog: Tên đăng nhập hoặc mật khẩu không đúng", lines);
            Assert.Contains("Popupbai68(Clone)/Dialog/txtUserName = player68", lines);
            // The partner link carries the local server's address, and the gem transfer is refused
            // with a dialog saying it only runs on the web version.
            Assert.Contains($"url: http://{run.Address}/partner?client=1", lines);
            Assert.Contains("dialog: Chuyển gem chỉ được thực hiện trên phiên bản web.", lines);
            // There is one player for each device id: the guest made before the delete and the one
            // made after it.
            Assert.Equal(2, run.Server.Players.Count);
        }

        [Fact]
        public void CheckFreeAvaiTurnsOffARewardTheServerNoLongerLists()
        {
            // AppConfig is used directly here, with no game running.
            var config = new AppConfig();
            var day1 = new FreeGoldModel { id = 1, isOn = true };
            var day2 = new FreeGoldModel { id = 2 };
            // The server list holds one entry mapping key 7 to 2, so the reward with id 2 is
            // switched on, and id 1, which was on but is not listed, is switched off.
            config.CheckFreeAvai(new List<object> { new Dictionary<string, object> { ["7"] = 2L } }, new List<FreeGoldModel> { day1, day2 });
            Assert.False(day1.isOn);
            Assert.True(day2.isOn);
        }
    }
}
