// Stand-in for the game server: starts it on the address in GAME_SERVER (host:port, default 127.0.0.1:8989)
// and runs until stopped.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var address = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(address)) address = "127.0.0.1:8989";
            var parts = address.Split(':');
            using var server = new Server(parts[0], int.Parse(parts[1]));
            if (Environment.GetEnvironmentVariable("GAME_SERVER_LOG") == "1") server.Log = Console.Error.WriteLine;
            server.Start();
            Console.Error.WriteLine($"game server stand-in on {address}");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (_, _) => stop.Set();
            stop.Wait();
        }
    }
}
