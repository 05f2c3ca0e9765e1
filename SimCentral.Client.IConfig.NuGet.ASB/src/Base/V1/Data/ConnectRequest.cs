using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data
{
    /// <summary>
    /// The connect request.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "ConnectRequest", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class ConnectRequest : ServiceMessage
    {
        /// <remarks/>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 0)]
        public System.Guid ConnectionId;
        
        /// <remarks/>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 1)]
        public PublicKey ConsumerPublicKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectRequest"/> class.
        /// </summary>
        public ConnectRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectRequest"/> class.
        /// </summary>
        /// <param name="connectionId">
        /// The connection id.
        /// </param>
        /// <param name="consumerPublicKey">
        /// The consumer public key.
        /// </param>
        public ConnectRequest(System.Guid connectionId, PublicKey consumerPublicKey)
        {
            this.ConnectionId = connectionId;
            this.ConsumerPublicKey = consumerPublicKey;
        }
    }
}
