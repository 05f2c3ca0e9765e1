namespace NextGenServices.Proxy.ISimSessionService
{
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;

    /// <summary>
    /// The client's channel to the server's ISimSession service: the generated client with the
    /// state of its channel (Open, Close and Abort come from ClientBase).
    /// </summary>
    public class SimSessionServiceReferenceProxyObject : SimSessionClient, ISimSessionServiceReferenceProxyObject
    {
        public SimSessionServiceReferenceProxyObject(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }
    }
}
