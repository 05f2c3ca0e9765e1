namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <remarks/>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [XmlTypeAttribute(Namespace = "urn:data.asb.iom:3")]
    public enum CryptographicHashAlgorithm
    {
        /// <remarks/>
        MD5,

        /// <remarks/>
        RIPEMD160,

        /// <remarks/>
        SHA1,

        /// <remarks/>
        SHA256,

        /// <remarks/>
        SHA384,

        /// <remarks/>
        SHA512,
    }
}
