/*
 * Defines the WCF contract for the common connection operations. Connect and Renew are
 * request-reply and return a response message. The other four operations are one-way, so the
 * caller gets no reply or fault from them. Every operation uses XmlSerializer with fault support,
 * and each action string must match the peer's exactly for messages to be routed.
 */
using System.ServiceModel;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts
{
    /// <summary>
    /// The connection operations every V1/V2 ArchestrA service offers: open, authenticate, renew,
    /// keep alive and close a connection.
    /// </summary>
    [ServiceContract(Namespace = "http://archestra.services.common/20111111")]
    public interface IArchestrAService
    {
        /// <summary>
        /// The Action and ReplyAction strings identify this operation on the wire; changing either
        /// breaks calls with peers that use this contract.
        /// </summary>
        [OperationContract(Action = "http://archestra.services.common/20111111/IArchestrAService/Connect", ReplyAction = "http://archestra.services.common/20111111/IArchestrAService/ConnectResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        ConnectResponse Connect(ConnectRequest request);

        /// <summary>
        /// Being one-way, the call returns once the message is sent, and failures on the service
        /// side are not reported back.
        /// </summary>
        [OperationContract(IsOneWay = true, Action = "http://archestra.services.common/20111111/IArchestrAService/AuthenticateMe")]
        [XmlSerializerFormat(SupportFaults = true)]
        void AuthenticateMe(AuthenticateMeRequest request);

        [OperationContract(Action = "http://archestra.services.common/20111111/IArchestrAService/Renew", ReplyAction = "http://archestra.services.common/20111111/IArchestrAService/RenewResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        RenewResponse Renew(RenewRequest request);

        [OperationContract(IsOneWay = true, Action = "http://archestra.services.common/20111111/IArchestrAService/UpdateSystemAuthenticationConfiguration")]
        [XmlSerializerFormat(SupportFaults = true)]
        void UpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request);

        [OperationContract(IsOneWay = true, Action = "http://archestra.services.common/20111111/IArchestrAService/Disconnect")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Disconnect(DisconnectRequest request);

        [OperationContract(IsOneWay = true, Action = "http://archestra.services.common/20111111/IArchestrAService/KeepAlive")]
        [XmlSerializerFormat(SupportFaults = true)]
        void KeepAlive(KeepAliveRequest request);
    }
}
