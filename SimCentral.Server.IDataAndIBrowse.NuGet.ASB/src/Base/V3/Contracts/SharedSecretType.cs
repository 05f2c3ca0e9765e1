namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <remarks/>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [XmlTypeAttribute(Namespace = "urn:data.asb.iom:3")]
    [XmlRootAttribute(Namespace = "urn:data.asb.iom:3", IsNullable = false)]
    public enum SharedSecretType
    {
        /// <remarks/>
        Passphrase,

        /// <remarks/>
        Base64ByteArray,

        /// <remarks/>
        Base64X509v3Certificate,
    }
}
