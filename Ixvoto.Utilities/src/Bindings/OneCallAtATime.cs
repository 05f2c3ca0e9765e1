namespace Ixvoto.Utilities.Bindings
{
    using System.Reflection;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;

    /// <summary>
    /// A channel whose calls go over it one at a time, since Mono's WCF hands a reply to whichever
    /// call reads first on a session channel.
    /// </summary>
    public sealed class OneCallAtATime<TChannel> : RealProxy, IRemotingTypeInfo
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
