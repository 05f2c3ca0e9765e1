namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data {
    using System;
    using System.CodeDom.Compiler;
    using System.Xml;
    using System.Xml.Serialization;
    using Enum=System.Enum;
    
    
    /// <summary>
    /// Specifies a list of supported WCF service contract bindings.
    /// </summary>
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    [XmlRootAttribute(Namespace="urn:data.asb.iom:3", IsNullable=false)]
    public enum BindingType {
        
        /// <summary>
        /// Custom
        /// </summary>
        Custom,
        
        /// <summary>
        /// NetNamedPipe
        /// </summary>
        NetNamedPipe,
        
        /// <summary>
        /// NetTcp
        /// </summary>
        NetTcp,
        
        /// <summary>
        /// BasicHttp
        /// </summary>
        BasicHttp,
        
        /// <summary>
        /// WS2007FederationHttp
        /// </summary>
        WS2007FederationHttp,
        
        /// <summary>
        /// WS2007Http
        /// </summary>
        WS2007Http,
        
        /// <summary>
        /// WSDualHttp
        /// </summary>
        WSDualHttp,
        
        /// <summary>
        /// WSHttp
        /// </summary>
        WSHttp,
        
        /// <summary>
        /// Msmq
        /// </summary>
        Msmq,
    }
}
