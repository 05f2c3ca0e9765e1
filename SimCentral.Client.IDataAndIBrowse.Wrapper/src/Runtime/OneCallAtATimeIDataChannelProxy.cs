namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using Ixvoto.Utilities.Bindings;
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
}
