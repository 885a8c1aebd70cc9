// Stand-in for the game server: the players it knows and their UDP sessions.
using System.Collections.Generic;
using System.Net;

namespace GameServer
{
    public sealed class Player
    {
        public int Id;
        public string Name = "";
        public string Avatar = "1";
        public double Money;
        public double Diamon;
        public int Level = 1;
        public int Unread;
        public int MatchId;
        public string FacebookId;
        public IPEndPoint Endpoint;
        public System.DateTime Seen;
    }

    public partial class Server
    {
        public readonly Dictionary<int, Player> Players = new Dictionary<int, Player>();
        readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();

        /// <summary>The player logged in from that UDP address, if any, now seen.</summary>
        Player SessionPlayer(IPEndPoint from)
        {
            if (!sessions.TryGetValue(from.ToString(), out var p)) return null;
            p.Seen = Now();
            return p;
        }

        void BindSession(Player p, IPEndPoint from)
        {
            if (p.Endpoint != null) sessions.Remove(p.Endpoint.ToString());
            p.Endpoint = from;
            sessions[from.ToString()] = p;
            Online(p);
        }
    }
}
