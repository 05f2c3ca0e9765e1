/*
 * Exports one shared object that reports the gRPC server as always running, and exports the
 * default Rx scheduler.
 */
using System;
using System.Composition;
using System.Reactive.Concurrency;
using SimCentral.Rts.Shared.Net;

namespace RtsTool {
    [Shared]
    [Export]
    public class Bootstrap : IGrpcServerRunning, IDisposable {
        [Export]
        public IScheduler DefaultScheduler => Scheduler.Default;

        public bool IsRunning => true;

        public void Dispose() {

        }
    }
}
