namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <remarks/>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [XmlTypeAttribute(Namespace = "urn:data.asb.iom:3")]
    [XmlRootAttribute(Namespace = "urn:data.asb.iom:3", IsNullable = false)]
    public enum BindingType
    {
        /// <remarks/>
        Custom,

        /// <remarks/>
        NetNamedPipe,

        /// <remarks/>
        NetTcp,

        /// <remarks/>
        BasicHttp,

        /// <remarks/>
        WS2007FederationHttp,

        /// <remarks/>
        WS2007Http,

        /// <remarks/>
        WSDualHttp,

        /// <remarks/>
        WSHttp,

        /// <remarks/>
        Msmq,
    }
}
