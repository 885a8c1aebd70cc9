// Stand-in for BeardedManStudios.Threading.Task (Forge Networking): runs the work it is given. Here it runs at once
// on the caller's thread, so the game's replies are handled in order on the main loop.
using System;
using System.Threading;

namespace BeardedManStudios.Threading
{
    public static class Task
    {
        public static void Run(Action expression, int delayOrSleep = 0)
        {
            if (delayOrSleep > 0) Thread.Sleep(delayOrSleep);
            expression();
        }
    }
}
