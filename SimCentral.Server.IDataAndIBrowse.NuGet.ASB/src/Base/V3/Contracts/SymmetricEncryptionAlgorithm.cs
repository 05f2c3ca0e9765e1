namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <remarks/>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [XmlTypeAttribute(Namespace = "urn:data.asb.iom:3")]
    public enum SymmetricEncryptionAlgorithm
    {
        /// <remarks/>
        AES,

        /// <remarks/>
        DES,

        /// <remarks/>
        RC2,

        /// <remarks/>
        Rijndael,

        /// <remarks/>
        TripleDES,
    }
}
