/*
 * Defines the WCF service contract for entity content under the urn:config.asb.iom:1 namespace,
 * extending IArchestrAService. Each operation takes one request message and returns one response
 * message. Its SOAP actions are built from the namespace, the interface name and the operation
 * name. It is serialized with XmlSerializer, with fault support.
 */
using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Services.Base.V3.Contracts;
using System.ServiceModel;

namespace SimCentral.Server.IConfig.NuGet.ASB.Services.Config.V1.Contracts
{
    /// <summary>
    /// Reads and writes the content of entities: open a query over entities, fetch its data, set
    /// entity data.
    /// </summary>
    [ServiceContract(Namespace="urn:config.asb.iom:1")]
    public interface IManageEntityContent : IArchestrAService
    {
        /// <summary>
        /// The QueryId in the response names the query that GetEntityData later pages through.
        /// </summary>
        [OperationContract(Action="urn:config.asb.iom:1/IManageEntityContent/OpenEntityData", ReplyAction="urn:config.asb.iom:1/IManageEntityContent/OpenEntityDataResponse")]
        [XmlSerializerFormat(SupportFaults=true)]
        OpenEntityDataResponse OpenEntityData(OpenEntityDataRequest request);

        /// <summary>
        /// Reads one page of an opened query, chosen by the request's query id, skip and take.
        /// </summary>
        [OperationContract(Action="urn:config.asb.iom:1/IManageEntityContent/GetEntityData", ReplyAction="urn:config.asb.iom:1/IManageEntityContent/GetEntityDataResponse")]
        [XmlSerializerFormat(SupportFaults=true)]
        GetEntityDataResponse GetEntityData(GetEntityDataRequest request);

        /// <summary>
        /// Writes entity data; the response carries an operation id rather than data.
        /// </summary>
        [OperationContract(Action="urn:config.asb.iom:1/IManageEntityContent/SetEntityData", ReplyAction="urn:config.asb.iom:1/IManageEntityContent/SetEntityDataResponse")]
        [XmlSerializerFormat(SupportFaults=true)]
        SetEntityDataResponse SetEntityData(SetEntityDataRequest request);
    }
}
