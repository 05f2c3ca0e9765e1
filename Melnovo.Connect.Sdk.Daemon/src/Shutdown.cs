/*
 * Schedules process exit 500 ms after logging the request. BeginShutdown returns immediately, and
 * a timer thread calls Environment.Exit(0).
 */
using System;
using System.Timers;
using Melnovo.Connect.Sdk.Core;
using Timer = System.Timers.Timer;

namespace Melnovo.Connect.Sdk.Daemon
{
    public class Shutdown : IShutdown
    {
        public void BeginShutdown(IConnectLogger logger)
        {
            logger.LogInformation("Shutdown requested");

            var shutdownTimer = new Timer(500);
            shutdownTimer.Elapsed += (sender, e) => Environment.Exit(0);
            shutdownTimer.Start();
        }
    }
}
