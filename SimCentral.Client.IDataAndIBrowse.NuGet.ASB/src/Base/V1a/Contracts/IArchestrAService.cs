/*
 * Declares the WCF service contract of the six V1 connection operations, each as a synchronous
 * operation and as an asynchronous Begin/End pair that shares its Action. Connect and Renew are
 * request-reply; AuthenticateMe, UpdateSystemAuthenticationConfiguration, Disconnect and KeepAlive
 * are one-way, so the consumer receives no result or confirmation from them. XmlSerializerFormat
 * makes the messages use the XmlSerializer, so the Xml attributes on the contract types set their
 * wire form.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts
{
    /// <summary>
    /// The connection operations every V1 ASB service offers.
    /// </summary>
    [System.ServiceModel.ServiceContract(Namespace = "http://archestra.services.common/20111111")]
    public interface IArchestrAService
    {
        /// <summary>
        /// Request-reply: the response carries the service public key, from which Connection
        /// derives the shared key.
        /// </summary>
        [System.ServiceModel.OperationContract(Action = "http://archestra.services.common/20111111/IArchestrAService/Connect", ReplyAction = "http://archestra.services.common/20111111/IArchestrAService/ConnectResponse")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults = true)]
        ConnectResponse Connect(ConnectRequest request);

        /// <summary>
        /// The same Action and ReplyAction as Connect, so WCF treats the Begin/End pair as the same
        /// operation on the wire.
        /// </summary>
        [System.ServiceModel.OperationContract(AsyncPattern = true, Action = "http://archestra.services.common/20111111/IArchestrAService/Connect", ReplyAction = "http://archestra.services.common/20111111/IArchestrAService/ConnectResponse")]
        System.IAsyncResult BeginConnect(ConnectRequest request, System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// End methods carry no OperationContract; WCF pairs this with BeginConnect.
        /// </summary>
        ConnectResponse EndConnect(System.IAsyncResult result);

        /// <summary>
        /// One-way: the call returns once the message is sent, and nothing tells the consumer
        /// whether authentication succeeded.
        /// </summary>
        [System.ServiceModel.OperationContract(IsOneWay = true, Action = "http://archestra.services.common/20111111/IArchestrAService/AuthenticateMe")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults = true)]
        void AuthenticateMe(AuthenticateMeRequest request);

        [System.ServiceModel.OperationContract(AsyncPattern = true, IsOneWay = true, Action = "http://archestra.services.common/20111111/IArchestrAService/AuthenticateMe")]
        System.IAsyncResult BeginAuthenticateMe(AuthenticateMeRequest request, System.AsyncCallback callback, object asyncState);

        void EndAuthenticateMe(System.IAsyncResult result);

        /// <summary>
        /// Request-reply, because the consumer needs the new service public key to derive the
        /// renewed connection key.
        /// </summary>
        [System.ServiceModel.OperationContract(Action = "http://archestra.services.common/20111111/IArchestrAService/Renew", ReplyAction = "http://archestra.services.common/20111111/IArchestrAService/RenewResponse")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults = true)]
        RenewResponse Renew(RenewRequest request);

        [System.ServiceModel.OperationContract(AsyncPattern = true, Action = "http://archestra.services.common/20111111/IArchestrAService/Renew", ReplyAction = "http://archestra.services.common/20111111/IArchestrAService/RenewResponse")]
        System.IAsyncResult BeginRenew(RenewRequest request, System.AsyncCallback callback, object asyncState);

        RenewResponse EndRenew(System.IAsyncResult result);

        /// <summary>
        /// One-way; the configuration travels encrypted in the request.
        /// </summary>
        [System.ServiceModel.OperationContract(IsOneWay = true, Action = "http://archestra.services.common/20111111/IArchestrAService/UpdateSystemAuthenticationConfiguration")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults = true)]
        void UpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request);

        [System.ServiceModel.OperationContract(AsyncPattern = true, IsOneWay = true, Action = "http://archestra.services.common/20111111/IArchestrAService/UpdateSystemAuthenticationConfiguration")]
        System.IAsyncResult BeginUpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request, System.AsyncCallback callback, object asyncState);

        void EndUpdateSystemAuthenticationConfiguration(System.IAsyncResult result);

        /// <summary>
        /// One-way, so the consumer cannot learn whether the service closed the connection.
        /// </summary>
        [System.ServiceModel.OperationContract(IsOneWay = true, Action = "http://archestra.services.common/20111111/IArchestrAService/Disconnect")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults = true)]
        void Disconnect(DisconnectRequest request);

        [System.ServiceModel.OperationContract(AsyncPattern = true, IsOneWay = true, Action = "http://archestra.services.common/20111111/IArchestrAService/Disconnect")]
        System.IAsyncResult BeginDisconnect(DisconnectRequest request, System.AsyncCallback callback, object asyncState);

        void EndDisconnect(System.IAsyncResult result);

        /// <summary>
        /// One-way: the call sends a message to the service and waits for no reply.
        /// </summary>
        [System.ServiceModel.OperationContract(IsOneWay = true, Action = "http://archestra.services.common/20111111/IArchestrAService/KeepAlive")]
        [System.ServiceModel.XmlSerializerFormat(SupportFaults = true)]
        void KeepAlive(KeepAliveRequest request);

        /// <summary>
        /// The Begin form must repeat IsOneWay and the Action of the synchronous KeepAlive to
        /// describe the same operation.
        /// </summary>
        [System.ServiceModel.OperationContract(AsyncPattern = true, IsOneWay = true, Action = "http://archestra.services.common/20111111/IArchestrAService/KeepAlive")]
        System.IAsyncResult BeginKeepAlive(KeepAliveRequest request, System.AsyncCallback callback, object asyncState);

        void EndKeepAlive(System.IAsyncResult result);
    }
}
