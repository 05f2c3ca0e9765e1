using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ServiceModel;
using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;

namespace SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data
{
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "GetDeployDetailStatus", WrapperNamespace = "urn:msg.config.asb.iom:1", IsWrapped = true)]
    public class GetDeployDetailStatusRequest : SessionedRequest
    {
        [MessageBodyMember(Namespace = "urn:msg.config.asb.iom:1", Order = 1)]
        public Guid OperationId;

        [MessageBodyMember(Namespace = "urn:msg.config.asb.iom:1", Order = 2)]
        [XmlElement(DataType = "language", IsNullable = true)]
        public string Locale;

        public GetDeployDetailStatusRequest()
        {
        }

        public GetDeployDetailStatusRequest(string securityToken, Guid operationId, string locale) : base(securityToken)
        {
            this.OperationId = operationId;
            this.Locale = locale;
        }
    }

    /// <summary>
    /// Result Object
    /// </summary>
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "GetDeployDetailStatusResponse", WrapperNamespace = "urn:msg.config.asb.iom:1", IsWrapped = true)]
    public class GetDeployDetailStatusResponse : ConnectedResponse
    {
        [MessageBodyMember(Namespace = "urn:msg.config.asb.iom:1", Order = 2)]
        public DeployStatus Status;

        public GetDeployDetailStatusResponse()
        {
        }

        public GetDeployDetailStatusResponse(ArchestrAResult result, DeployStatus status) : base(result)
        {
            this.Result = result;
            this.Status = status;
        }
    }
}
