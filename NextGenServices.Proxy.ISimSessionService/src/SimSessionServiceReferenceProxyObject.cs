namespace NextGenServices.Proxy.ISimSessionService
{
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using Ixvoto.Utilities.Bindings;
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;

    /// <summary>
    /// The client's channel to the server's ISimSession service: the generated client with the
    /// state of its channel (Open, Close and Abort come from ClientBase). The client calls it from
    /// its poll timer and from the threads that send its requests; the calls go over the channel
    /// one at a time, since Mono's WCF hands a reply to whichever call reads first on a session
    /// channel.
    /// </summary>
    public class SimSessionServiceReferenceProxyObject : SimSessionClient, ISimSessionServiceReferenceProxyObject
    {
        public SimSessionServiceReferenceProxyObject(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        protected override ISimSession CreateChannel()
        {
            return OneCallAtATime<ISimSession>.Wrap(base.CreateChannel());
        }
    }
}
