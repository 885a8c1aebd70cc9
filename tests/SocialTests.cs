/*
 * Tests friends, messages, rankings and the profile by pairing a running Play with extra players
 * made in-process through Device. A Device calls Server.Handle directly with a loopback endpoint
 * on its own port, so each port acts as a separate client. Device.Game writes the id into Play's
 * data folder and registers that id, so setup can act on the player Play will log in as. The tests
 * expect players to be numbered and named Guest1, Guest2 and so on in the order they register.
 * This is why the expected names and the target field value "1" depend on which devices a test
 * creates first. Checks read Play's output, the server's request log and its profiles directly.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using GameServer;
using Xunit;

namespace Tests
{
    /// <summary>Another device of the run's server, talking to it in-process as its UDP session would.</summary>
    sealed class Device
    {
        readonly Server server;
        /// <summary>
        /// The sender endpoint for every request this device makes. Different ports keep devices
        /// apart on the server.
        /// </summary>
        readonly IPEndPoint from;
        public readonly Player Player;

        public Device(PlayRun run, int port, string id = null)
        {
            server = run.Server;
            from = new IPEndPoint(IPAddress.Loopback, port);
            // Registers with the given id, or "device" plus the port. The reply's "3" field is
            // used as the player's index into Server.Players.
            Player = server.Players[(int)Send(99, ("a", id ?? "device" + port))["3"]];
        }

        /// <summary>The game's own device on that run: the player Play will log in as, known to the server already.</summary>
        public static Device Game(PlayRun run)
        {
            Directory.CreateDirectory(run.DataDir);
            // Play is started with DataDir as its data folder, so the id written here is the same
            // one registered below.
            File.WriteAllText(Path.Combine(run.DataDir, "device-id"), "game");
            return new Device(run, 1, "game");
        }

        public Reply Send(int cmd, params (string key, string value)[] fields)
        {
            // Builds the request as if it came from this device's endpoint; fields with the same
            // key overwrite earlier ones.
            var r = new Request { Cmd = cmd, From = from };
            foreach (var (k, v) in fields) r.Fields[k] = v;
            return server.Handle(r);
        }

        public void Befriend(Device other)
        {
            // Adds each player to the other's friend list on the server directly, without sending
            // any request.
            server.ProfileOf(Player).Friends.Add(other.Player.Id);
            server.ProfileOf(other.Player).Friends.Add(Player.Id);
        }
    }

    public class FriendTests
    {
        internal const string Login = "call LoginController.LoginAction", Friends = "call HomeController.goToScecen FriendsScene";

        [Fact]
        public void FindsAPlayerByNameAndAsksToBeFriends()
        {
            using var run = new PlayRun();
            // The device registers before Play logs in, so it becomes Guest1, the name searched
            // for below.
            var other = new Device(run, 2);
            var lines = run.Run("?scene: Login", Login, "wait 1.5", Friends, "wait 1", "click Them Ban",
                "type searchField nobody", "call FriendsController.FindFriendAciton searchField", "wait 1",
                "type searchField guest1", "call FriendsController.FindFriendAciton searchField", "wait 1", "show popupSearch",
                "call FriendComponent.ChatAction", "wait 1", "call FriendComponent.ChatAction", "wait 1");
            Assert.Contains("dialog: Không tìm thấy người chơi nào.", lines);
            Assert.Contains("Friends/popupSearch/listSearch/friendSeachCellInstance(Clone)/lblUsername = Guest1", lines);
            Assert.Contains("dialog: Đã gửi lời mời kết bạn tới Guest1.", lines);
            Assert.Contains("dialog: Bạn đã gửi lời mời tới Guest1.", lines);
            // The second ChatAction must not send a second invite: only player 2, Play's own
            // player, appears in the device's asked list.
            Assert.Equal(new[] { 2 }, run.Server.ProfileOf(other.Player).Asked);
        }

        [Fact]
        public void RequestsAreAcceptedOrDeclinedAndFriendsListEachOther()
        {
            using var run = new PlayRun();
            var me = Device.Game(run);
            // Play's player registered first through Device.Game, so these become Guest2 and
            // Guest3.
            Device asks = new Device(run, 2), alsoAsks = new Device(run, 3);
            // Both devices send command 74 with field "3" set to "1", which targets Play's player
            // id 1.
            asks.Send(74, ("3", "1"), ("b", "0"));
            alsoAsks.Send(74, ("3", "1"), ("b", "0"));
            var lines = run.Run("?scene: Login", Login, "wait 1.5", Friends, "wait 1", "click Ket Ban", "wait 1", "click Ban Be", "wait 1", "click Ket Ban", "wait 1",
                "show listRequest", "call FriendComponent.AcceptFriendAction true", "wait 0.5", "call FriendComponent.AcceptFriendAction false", "wait 0.5",
                "click Ban Be", "wait 1", "show listFriend");
            // Both pending requests must be listed in registration order before any is answered.
            Assert.Equal(new[] { "Guest2", "Guest3" }, lines.Where(l => l.Contains("/listRequest/") && l.Contains("lblUsername")).Select(l => l.Split(" = ")[1]));
            Assert.Contains("dialog: Bạn và Guest2 đã là bạn bè.", lines);
            Assert.Contains("dialog: Đã từ chối lời mời của Guest3.", lines);
            Assert.Equal("Friends/tab1/listFriend/friendCellInstance(Clone)/lblUsername = Guest2", lines.Single(l => l.Contains("/listFriend/") && l.Contains("lblUsername")));
            Assert.Contains(me.Player.Id, run.Server.ProfileOf(asks.Player).Friends);
            // The first request is accepted and the second declined, so only the accepting side
            // gets a friend.
            Assert.Empty(run.Server.ProfileOf(alsoAsks.Player).Friends);
        }

        [Fact]
        public void OnlineFriendsAndMorePagesOnPull()
        {
            using var run = new PlayRun();
            var me = Device.Game(run);
            // Eleven friends on ports 2 to 12 are one more than the ten rows the first page shows,
            // so paging can be tested.
            var friends = Enumerable.Range(2, 11).Select(port => new Device(run, port)).ToList();
            friends.ForEach(me.Befriend);
            // Resends command 2101 from the first friend every two seconds while the run lasts.
            // The tests expect this to keep that friend, and only that one, in the online list.
            using var online = new Timer(_ => friends[0].Send(2101), null, 0, 2000);
            var lines = run.Run("?scene: Login", Login, "wait 1.5", Friends, "wait 1", "show listFriend",
                "drag tab1 960 1000", "wait 1", "drag tab1 960 1000", "wait 1", "drag tab1 960 1000", "wait 1", "show listFriend",
                "click Dang Online", "wait 1", "show listOnline");
            // The first show lists 10 rows and the one after the drags lists all 11, giving 21
            // level lines.
            Assert.Equal(10 + 11, lines.Count(l => l.Contains("/listFriend/") && l.EndsWith("lblLevel = Level 1")));
            // Takes the first character of each logged "a" value from command 73. The first four
            // are expected to be pages 1, 2, 3, 3.
            Assert.Equal(new[] { "1", "2", "3", "3" }, run.Requests.Where(r => r.StartsWith("request 73")).Select(r => r.Split("\"a\":\"")[1][..1]).Take(4));
            Assert.Equal("Friends/tab2/listOnline/friendCellInstance(Clone)/lblUsername = Guest2", lines.Single(l => l.Contains("/listOnline/") && l.Contains("lblUsername")));
            // the online tab chosen before the next friend page comes: the page goes to the friend list
            lines = run.Run("?scene: Login", Login, "wait 1.5", Friends, "wait 1", "drag tab1 960 1000", "click Dang Online", "wait 1", "show listOnline", "click Ban Be", "show listFriend");
            Assert.Equal("Friends/tab2/listOnline/friendCellInstance(Clone)/lblUsername = Guest2", lines.Single(l => l.Contains("/listOnline/") && l.Contains("lblUsername")));
            // The page asked for by the drag still lands in the friend list even though the online
            // tab was chosen first, so 11 rows show.
            Assert.Equal(11, lines.Count(l => l.Contains("/listFriend/") && l.EndsWith("lblLevel = Level 1")));
        }
    }

    public class MsgTests
    {
        [Fact]
        public void AMessageIsCountedListedReadAndDeleted()
        {
            using var run = new PlayRun();
            var me = Device.Game(run);
            var friend = new Device(run, 2);
            // The message is addressed to player 1, which is Play's player.
            friend.Send(66, ("3", "1"), ("a", "Đi săn cá không?"));
            var lines = run.Run("?scene: Login", FriendTests.Login, "wait 1.5", "show MSg", "click MSg", "wait 1", "show Inbox",
                "call EmailComponent.onclick", "wait 1", "show PopupMsgDetail(Clone)", "call MsgDetailController.DeleteMsg", "wait 1", "show Inbox",
                "call InboxController.goToScecen Home", "wait 1", "show MSg");
            Assert.Contains("Home/MSg = 1", lines);
            Assert.Contains("Inbox/listMsgUI/msgCellInstance(Clone)/lblUserName = Guest2", lines);
            Assert.Contains("PopupMsgDetail(Clone)/Dialog/Content = Đi săn cá không?", lines);
            // After the delete, the Inbox shown again must not list the message, so its text
            // appears once.
            Assert.Single(lines, "Inbox/listMsgUI/msgCellInstance(Clone)/lblMsg = Đi săn cá không?");
            // With no unread messages left, the MSg counter is expected to be hidden, and show
            // reports it as not active.
            Assert.Contains("error: no active object MSg", lines);
            Assert.Empty(run.Server.ProfileOf(me.Player).Inbox);
            Assert.Equal(0, me.Player.Unread);
        }

        [Fact]
        public void MessagesGoToAFriendAndAReplyToItsSender()
        {
            using var run = new PlayRun();
            var me = Device.Game(run);
            var friend = new Device(run, 2);
            me.Befriend(friend);
            // The incoming message is what the later reply in the inbox answers.
            friend.Send(66, ("3", "1"), ("a", "Chào"));
            var lines = run.Run("?scene: Login", FriendTests.Login, "wait 1.5", FriendTests.Friends, "wait 1", "call FriendComponent.ChatAction", "wait 0.3",
                "call SendMsgController.SendMsgAction", "type txtMsg Xin chào", "call SendMsgController.SendMsgAction", "wait 1",
                "call FriendsController.goToScecen InboxScene", "wait 1", "call EmailComponent.onclick", "wait 1", "call MsgDetailController.sendMsg", "wait 0.6",
                "type txtMsg Trả lời", "call SendMsgController.SendMsgAction", "wait 1");
            // The first SendMsgAction, with an empty text box, must send nothing. The friend's
            // inbox then holds only the direct message and the reply, in that order.
            Assert.Equal(new[] { "Xin chào", "Trả lời" }, run.Server.ProfileOf(friend.Player).Inbox.Select(m => m.Content));
        }
    }

    public class TopUserTests
    {
        [Fact]
        public void TopUsersAreRankedByEachTab()
        {
            using var run = new PlayRun();
            // Neither device is Play's, so rich is Guest1 and hunter is Guest2, and Play logs in
            // as the third player.
            Device rich = new Device(run, 2), hunter = new Device(run, 3);
            // Trades 10 diamonds through command 75, taking rich's gold from 50,000 to 60,000,
            // which ranks it first on page0.
            rich.Send(75, ("a", "10"));
            // The boss count is set straight on the profile, so hunter leads page2 with "BOSS: 3".
            run.Server.ProfileOf(hunter.Player).KillBoss = 3;
            var lines = run.Run("?scene: Login", FriendTests.Login, "wait 1.5", "call HomeController.goToScecen TopUserScene", "wait 1",
                "show page0", "click Cao Thủ", "click Diệt Boss", "wait 0.5", "show page2", "click Cao Thủ", "wait 0.5", "show page1", "click Đấu Trường", "wait 0.5", "show page3");
            // Every tab must list all three players.
            for (int page = 0; page < 4; page++) Assert.Equal(3, lines.Count(l => l.StartsWith($"TopUser/page{page}/list/TopCell(Clone)/UserName")));
            Assert.Equal("TopUser/page0/list/TopCell(Clone)/UserName = Guest1", lines.First(l => l.Contains("page0/list/TopCell(Clone)/UserName")));
            Assert.Equal("TopUser/page0/list/TopCell(Clone)/Money = 60,000", lines.First(l => l.Contains("page0/list/TopCell(Clone)/Money")));
            Assert.Equal("TopUser/page2/list/TopCell(Clone)/UserName = Guest2", lines.First(l => l.Contains("page2/list/TopCell(Clone)/UserName")));
            Assert.Contains("TopUser/page2/list/TopCell(Clone)/Level = BOSS: 3", lines);
            // Four ranking requests are expected, including the repeated "Cao Thủ" tab.
            Assert.Equal(4, run.Requests.Count(r => r.StartsWith("request 93")));
        }
    }

    public class ProfileTests
    {
        const string Profile = "call HomeController.ProfileAction";

        [Fact]
        public void TheProfileShowsTheServersDataAndKeepsAnUpdate()
        {
            using var run = new PlayRun();
            var lines = run.Run("?scene: Login", FriendTests.Login, "wait 1.5", Profile, "wait 1", "show MyProfile",
                "type Mobile 09a12", "call MyProfileController.UpdateProfile", "wait 0.5",
                "type DisPlayName Cá Mập", "type Mobile 0912345678", "call MyProfileController.UpdateProfile", "wait 1");
            Assert.Contains("MyProfile/Diamond = 20", lines);
            Assert.Contains("MyProfile/Status = Online", lines);
            // The malformed number is refused inside Play, so only the later valid update reaches
            // the server, as the single request 95 shows.
            Assert.Contains("dialog: Số điện thoại không đúng định dạng.", lines);
            Assert.Contains("dialog: Cập nhật tài khoản thành công.", lines);
            Assert.Single(run.Requests, r => r.StartsWith("request 95"));
            // A second run on the same server must show the saved name and number again.
            lines = run.Run("?scene: Login", FriendTests.Login, "wait 1.5", "show Player/UserName", Profile, "wait 1", "show Mobile", "show DisPlayName");
            Assert.Contains("Home/Player/UserName = Cá Mập", lines);
            Assert.Contains("MyProfile/Mobile = 0912345678", lines);
            Assert.Contains("MyProfile/DisPlayName = Cá Mập", lines);
        }

        [Fact]
        public void APasswordChangeNeedsTheOldPassword()
        {
            using var run = new PlayRun();
            // Play's player is Players[1], which is Guest1. The old password is expected to be
            // "Guest1", so "sai" is refused and the retry succeeds.
            var lines = run.Run("?scene: Login", FriendTests.Login, "wait 1.5", Profile, "wait 1", "click btnChangePass",
                "type _txtOldPass sai", "type _txtNewPass 123456", "type _txtRePass 123456", "call ChangePassComponent.ChangePassAction", "wait 1",
                "type _txtOldPass Guest1", "call ChangePassComponent.ChangePassAction", "wait 1");
            Assert.Contains("dialog: Mật khẩu cũ không đúng.", lines);
            Assert.Contains("dialog: Đổi mật khẩu thành công.", lines);
            Assert.Equal("123456", run.Server.ProfileOf(run.Server.Players[1]).Password);
        }

        [Fact]
        public void DiamondsTradeToGoldAtTheRateWithinTheBalance()
        {
            using var run = new PlayRun();
            // Each trade waits for the confirm dialog and presses btn1 to accept.
            var lines = run.Run("?scene: Login", FriendTests.Login, "wait 1.5", Profile, "wait 1", "click DoiVang", "type diamon 5", "show lblXu",
                "call MyProfileController.TradeDiamonToGold", "wait 0.3", "click PopupQuit(Clone)/Dialog/btn1", "wait 1", "show Money", "show Diamond",
                "type diamon 500", "call MyProfileController.TradeDiamonToGold", "wait 0.3", "click PopupQuit(Clone)/Dialog/btn1", "wait 1");
            Assert.Contains("MyProfile/_Tab4/lblXu = +5.000", lines);
            Assert.Contains("dialog: Bạn có muốn đổi 5 GEM sang xu không?", lines);
            Assert.Contains("MyProfile/Money = 55,000", lines);
            Assert.Contains("MyProfile/Diamond = 15", lines);
            Assert.Contains("dialog: Bạn không đủ GEM để đổi.", lines);
            // The 500-diamond trade is refused, so the server still holds 20 − 5 = 15.
            Assert.Equal(15, run.Server.Players[1].Diamon);
        }
    }
}
