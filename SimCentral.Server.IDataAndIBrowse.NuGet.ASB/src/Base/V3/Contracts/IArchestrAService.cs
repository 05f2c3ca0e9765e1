namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts
{
    using System.CodeDom.Compiler;
    using System.ServiceModel;

    /// <summary>
    /// Definition of the urn:asb.iom:3 IArchestrAService contract. ArchestrA Service must implement this contract.
    /// </summary>
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "urn:asb.iom:3", ConfigurationName = "IArchestrAService")]
    public interface IArchestrAService
    {
        /// <summary>
        /// Establish a session connection
        /// </summary>
        /// <param name="request">ConnectRequest</param>
        /// <returns>ConnectResponse</returns>
        [OperationContract(Action = "urn:asb.iom:3/IArchestrAService/Connect", ReplyAction = "urn:asb.iom:3/IArchestrAService/ConnectResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        ConnectResponse Connect(ConnectRequest request);

        /// <summary>
        /// Authenticates user by username and password authentication mechanism.
        /// </summary>
        /// <param name="request">AuthenticateMeRequest</param>
        /// <returns>AuthenticateMeResponse</returns>
        [OperationContract(Action = "urn:asb.iom:3/IArchestrAService/AuthenticateMe", ReplyAction = "urn:asb.iom:3/IArchestrAService/AuthenticateMeResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        AuthenticateMeResponse AuthenticateMe(AuthenticateMeRequest request);

        /// <summary>
        /// Chance to keep session alive, possible request IRaToken renew
        /// </summary>
        /// <param name="request">RenewRequest</param>
        /// <returns>RenewResponse</returns>
        [OperationContract(Action = "urn:asb.iom:3/IArchestrAService/Renew", ReplyAction = "urn:asb.iom:3/IArchestrAService/RenewResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        RenewResponse Renew(RenewRequest request);

        /// <summary>
        /// Chance to get detail status items of the service.
        /// </summary>
        /// <param name="request">GetStatusItemsRequest</param>
        /// <returns>GetStatusItemsResponse</returns>
        [OperationContract(Action = "urn:asb.iom:3/IArchestrAService/GetStatusItems", ReplyAction = "urn:asb.iom:3/IArchestrAService/GetStatusItemsResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetStatusItemsResponse GetStatusItems(GetStatusItemsRequest request);

        /// <summary>
        /// Chance to get detail status of the service.
        /// </summary>
        /// <param name="request">GetStatusRequest</param>
        /// <returns>GetStatusResponse</returns>
        [OperationContract(Action = "urn:asb.iom:3/IArchestrAService/GetStatus", ReplyAction = "urn:asb.iom:3/IArchestrAService/GetStatusResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetStatusResponse GetStatus(GetStatusRequest request);

        /// <summary>
        /// Chance to specify the configuration of authentication of the system.
        /// </summary>
        /// <param name="request">UpdateSystemAuthenticationConfigurationRequest</param>
        [OperationContract(IsOneWay = true, Action = "urn:asb.iom:3/IArchestrAService/UpdateSystemAuthenticationConfiguration")]
        [XmlSerializerFormat(SupportFaults = true)]
        void UpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request);

        /// <summary>
        /// Chance to invalidate session
        /// </summary>
        /// <param name="request">DisconnectRequest</param>
        [OperationContract(IsOneWay = true, Action="urn:asb.iom:3/IArchestrAService/Disconnect")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Disconnect(DisconnectRequest request);
    }
}
