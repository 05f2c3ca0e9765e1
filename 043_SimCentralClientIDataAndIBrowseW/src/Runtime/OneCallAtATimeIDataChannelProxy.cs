namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    using System.Reflection;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using NuGet.ASB.Consumers.Runtime.V2.Common;
    using NuGet.ASB.Consumers.Runtime.V2.Contracts;

    /// <summary>
    /// The client's channel to the server's IData service. The client calls it from its
    /// subscriptions' polling and from the threads that read, write and subscribe; the calls go
    /// over the channel one at a time (OneCallAtATime).
    /// </summary>
    internal sealed class OneCallAtATimeIDataChannelProxy : ASBIDataV2ChannelProxy
    {
        public OneCallAtATimeIDataChannelProxy(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        protected override IASBIDataV2 CreateChannel()
        {
            return OneCallAtATime<IASBIDataV2>.Wrap(base.CreateChannel());
        }
    }

    /// <summary>
    /// A channel whose calls go over it one at a time, since Mono's WCF hands a reply to whichever
    /// call reads first on a session channel.
    /// </summary>
    internal sealed class OneCallAtATime<TChannel> : RealProxy, IRemotingTypeInfo
    {
        private readonly object channel;

        private OneCallAtATime(TChannel channel)
            : base(typeof(TChannel))
        {
            this.channel = channel;
        }

        public string TypeName { get; set; }

        public static TChannel Wrap(TChannel channel) => (TChannel)new OneCallAtATime<TChannel>(channel).GetTransparentProxy();

        public bool CanCastTo(System.Type fromType, object o) => fromType.IsInstanceOfType(this.channel);

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var args = call.Args;
            lock (this)
            {
                try
                {
                    var result = call.MethodBase.Invoke(this.channel, args);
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
