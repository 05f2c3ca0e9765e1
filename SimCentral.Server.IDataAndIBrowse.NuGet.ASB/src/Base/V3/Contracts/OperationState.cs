using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts
{
    /// <remarks/>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [XmlTypeAttribute(Namespace = "urn:data.asb.iom:3")]
    [XmlRootAttribute(Namespace = "urn:data.asb.iom:3", IsNullable = false)]
    public enum OperationState
    {
        /// <remarks/>
        Pending,

        /// <remarks/>
        OnGoing,

        /// <remarks/>
        Complete,

        /// <remarks/>
        CancelRequested,

        /// <remarks/>
        Cancelled,
    }
}
