using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using GameServer;

namespace Tests
{
    /// <summary>Runs the game as its start command does (Play, fed typed commands) against a server stand-in
    /// started here on a free port, with its own saved-data folder; gives back what it printed.</summary>
    public sealed class PlayRun : IDisposable
    {
        public readonly Server Server;
        public readonly string Address;
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Requests = new List<string>();
        /// <summary>More settings for Play's process (FACEBOOK_USER_ID, say).</summary>
        public readonly Dictionary<string, string> Env = new Dictionary<string, string>();

        public PlayRun(bool withServer = true)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "127.0.0.1:" + port;
            if (!withServer) return;
            Server = new Server("127.0.0.1", port) { Log = line => { lock (Requests) Requests.Add(line); } };
            Server.Start();
        }

        /// <summary>The lines Play printed for these commands (one a line; the end of input quits).</summary>
        public List<string> Run(params string[] commands)
        {
            var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Play.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            psi.Environment["GAME_SERVER"] = Address;
            psi.Environment["GAME_DATA_DIR"] = DataDir;
            foreach (var e in Env) psi.Environment[e.Key] = e.Value;
            using var p = Process.Start(psi);
            foreach (var c in commands) p.StandardInput.WriteLine(c);
            p.StandardInput.Close();
            var output = p.StandardOutput.ReadToEndAsync();
            if (!p.WaitForExit(120000)) p.Kill(true);
            return output.Result.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToList();
        }

        public void Dispose()
        {
            Server?.Dispose();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
