using System.Xml.Serialization;
using System.ServiceModel;


namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts
{

    /// <summary>
    /// Validate user of this web service or application before even attempting to grant or deny, or continue to process steps within the reqeust.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContract]
    public class ConnectedRequest : ServiceMessage
    {
        [MessageBodyMember(Order = 00)]
        [XmlElement(IsNullable = true)]
        public ConnectionValidator ConnectionValidator;
        public ConnectedRequest() { this.ConnectionValidator = new ConnectionValidator(); }
    }
}
