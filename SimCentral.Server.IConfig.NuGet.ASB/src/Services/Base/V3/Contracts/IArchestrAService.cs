using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

namespace SimCentral.Server.IConfig.NuGet.ASB.Services.Base.V3.Contracts
{
	[GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[ServiceContract(Namespace="urn:asb.iom:3", ConfigurationName="IArchestrAService")]
	public interface IArchestrAService
	{
		[OperationContract(Action="urn:asb.iom:3/IArchestrAService/Connect", ReplyAction="urn:asb.iom:3/IArchestrAService/ConnectResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		ConnectResponse Connect(ConnectRequest request);

		[OperationContract(Action="urn:asb.iom:3/IArchestrAService/AuthenticateMe", ReplyAction="urn:asb.iom:3/IArchestrAService/AuthenticateMeResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		AuthenticateMeResponse AuthenticateMe(AuthenticateMeRequest request);

		[OperationContract(Action="urn:asb.iom:3/IArchestrAService/Renew", ReplyAction="urn:asb.iom:3/IArchestrAService/RenewResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		RenewResponse Renew(RenewRequest request);

		[OperationContract(Action="urn:asb.iom:3/IArchestrAService/GetStatusItems", ReplyAction="urn:asb.iom:3/IArchestrAService/GetStatusItemsResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		GetStatusItemsResponse GetStatusItems(GetStatusItemsRequest request);

		[OperationContract(Action="urn:asb.iom:3/IArchestrAService/GetStatus", ReplyAction="urn:asb.iom:3/IArchestrAService/GetStatusResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		GetStatusResponse GetStatus(GetStatusRequest request);

		[OperationContract(IsOneWay=true, Action="urn:asb.iom:3/IArchestrAService/UpdateSystemAuthenticationConfiguration")]
		[XmlSerializerFormat(SupportFaults=true)]
		void UpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request);

        [OperationContract(IsOneWay = true, Action = "urn:asb.iom:3/IArchestrAService/Disconnect")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Disconnect(DisconnectRequest request);
	}
}
