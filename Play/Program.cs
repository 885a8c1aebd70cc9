// The start: builds scene Splash, runs frames at 60 a second and reads one command a line from standard input,
// printing what happens as it happens. The end of input quits.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine.StandIn;

namespace Play
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            var stdout = Console.Out;
            Engine.Output = line => { stdout.WriteLine(line); stdout.Flush(); };

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            var host = new Host();
            host.Start("Splash");
            while (true)
            {
                while (!host.Waiting && lines.TryTake(out var line))
                    if (!host.Run(line)) return 0;
                if (!host.Waiting && lines.IsCompleted)
                {
                    host.Run("quit");
                    return 0;
                }
                host.Frame();
                Thread.Sleep(15);
            }
        }
    }
}
