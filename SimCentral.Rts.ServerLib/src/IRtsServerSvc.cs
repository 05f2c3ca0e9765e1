using Grpc.Core;
using SimCentral.Rts.Shared.Net;

namespace SimCentral.Rts.ServerLib
{
    /// <summary>
    /// The RTS server's gRPC service (RtsServerSvc).
    /// </summary>
    public interface IRtsServerSvc : IGrpcServerRunning
    {
        /// <summary>
        /// Checks the APS instances, loads the sequence state, resumes its backfill runs and starts
        /// the scheduled-run loop.
        /// </summary>
        void Initialize();

        ServerServiceDefinition Bind();
    }
}
