using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEndServiceWrapper.Hosting
{
    /// <summary>
    /// A MEF export that opens the server's service endpoints (059's SelfHostedWcfEndPointService);
    /// the console host serves every endpoint the providers return.
    /// </summary>
    public interface IEndPointsProvider
    {
        IEndPoint[] CreateEndPoints();
    }
}
