namespace NextGenServices.Proxy.ISimSessionService
{
    using System.Reflection;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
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
            return (ISimSession)new OneCallAtATime(base.CreateChannel()).GetTransparentProxy();
        }

        private sealed class OneCallAtATime : RealProxy, IRemotingTypeInfo
        {
            private readonly object channel;

            public OneCallAtATime(ISimSession channel)
                : base(typeof(ISimSession))
            {
                this.channel = channel;
            }

            public string TypeName { get; set; }

            public bool CanCastTo(System.Type fromType, object o) => fromType.IsInstanceOfType(channel);

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args;
                lock (this)
                {
                    try
                    {
                        var result = call.MethodBase.Invoke(channel, args);
                        return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
                    }
                    catch (TargetInvocationException e)
                    {
                        return new ReturnMessage(e.InnerException, call);
                    }
                }
            }
        }
    }
}
