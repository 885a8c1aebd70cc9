using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Threading;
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

        /// <summary>The lines Play printed for these commands (one a line; the end of input quits). A command
        /// "?TEXT" is not sent: it waits (at most a minute) until Play prints a further line starting with TEXT.</summary>
        public List<string> Run(params string[] commands)
        {
            using var game = Start();
            return game.Send(commands).End();
        }

        /// <summary>Play started on this run's server, to be sent commands as a test goes; game 2 and on are other
        /// devices (saved-data folders of their own).</summary>
        public Game Start(int game = 1)
        {
            var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Play.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            psi.Environment["GAME_SERVER"] = Address;
            psi.Environment["GAME_DATA_DIR"] = game == 1 ? DataDir : DataDir + "-" + game;
            foreach (var e in Env) psi.Environment[e.Key] = e.Value;
            return new Game(Process.Start(psi));
        }

        public sealed class Game : IDisposable
        {
            readonly Process p;
            readonly List<string> lines = new List<string>();
            int seen;

            internal Game(Process p)
            {
                this.p = p;
                p.OutputDataReceived += (_, e) => { if (!string.IsNullOrEmpty(e.Data)) lock (lines) { lines.Add(e.Data); Monitor.PulseAll(lines); } };
                p.BeginOutputReadLine();
            }

            /// <summary>What it printed so far.</summary>
            public List<string> Lines { get { lock (lines) return lines.ToList(); } }

            public Game Send(params string[] commands)
            {
                foreach (var c in commands)
                {
                    if (!c.StartsWith("?")) { p.StandardInput.WriteLine(c); continue; }
                    lock (lines)
                    {
                        var until = DateTime.UtcNow.AddMinutes(1);
                        while (lines.FindIndex(seen, l => l.StartsWith(c.Substring(1))) is var at && at < 0 && DateTime.UtcNow < until) Monitor.Wait(lines, 1000);
                        seen = Math.Max(seen, lines.FindIndex(seen, l => l.StartsWith(c.Substring(1))) + 1);
                    }
                }
                return this;
            }

            /// <summary>Ends its input (it quits) and gives back all it printed.</summary>
            public List<string> End()
            {
                p.StandardInput.Close();
                if (!p.WaitForExit(120000)) p.Kill(true);
                p.WaitForExit();
                return Lines;
            }

            public void Dispose()
            {
                if (!p.HasExited) End();
                p.Dispose();
            }
        }

        public void Dispose()
        {
            Server?.Dispose();
            foreach (var dir in Directory.GetDirectories(Path.GetDirectoryName(DataDir), Path.GetFileName(DataDir) + "*"))
                try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}
