using System;

namespace SimCentral.Rts.Shared.Net
{
    /// <summary>
    /// A gRPC service that GrpcListen serves; it is disposed when listening ends.
    /// </summary>
    public interface IGrpcServerRunning : IDisposable
    {
        bool IsRunning { get; }
    }
}
