// Stand-in for the game server: the offline play a player sends once online again.
using System;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>76: the offline play since the last sync. When the money the player was left with (b) is the start
        /// money (a) plus the winnings (c) less the shots (d), that change is made to the money held.</summary>
        [Command(76, SignedIn = true)]
        Reply SyncOffline(Request r)
        {
            var p = r.Player;
            double start = r.Num("a"), last = r.Num("b"), won = r.Num("c"), fired = r.Num("d");
            if (Math.Abs(start + won - fired - last) > 1e-6) return Error(76, "Dữ liệu chơi offline không hợp lệ");
            p.Money += won - fired;
            return new Reply(76) { ["5"] = p.Money, ["a"] = p.Diamon };
        }
    }
}
