namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data {
    using System;
    using System.CodeDom.Compiler;
    using System.Xml;
    using System.Xml.Serialization;
    using Enum=System.Enum;
    
    
    /// <summary>
    /// Specifies the type of shared secret being transmitted.
    /// </summary>
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    [XmlRootAttribute(Namespace="urn:data.asb.iom:3", IsNullable=false)]
    public enum SharedSecretType {
        
        /// <summary>
        /// Passphrase
        /// </summary>
        Passphrase,
        
        /// <summary>
        /// Base64ByteArray
        /// </summary>
        Base64ByteArray,
        
        /// <summary>
        /// Base64X509v3Certificate
        /// </summary>
        Base64X509v3Certificate,
    }
}
