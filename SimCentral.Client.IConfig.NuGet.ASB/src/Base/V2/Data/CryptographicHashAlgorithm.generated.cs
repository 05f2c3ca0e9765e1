namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data {
    using System;
    using System.CodeDom.Compiler;
    using System.Xml;
    using System.Xml.Serialization;
    using Enum=System.Enum;
    
    
    /// <summary>
    /// Specifies the supported cryptographic hash algorithm used to generate (or verify against) a cryptographic hash.
    /// </summary>
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://archestra.services.common.data/20111111")]
    [XmlRootAttribute(Namespace="http://archestra.services.common.data/20111111", IsNullable=false)]
    public enum CryptographicHashAlgorithm {
        
        /// <summary>
        /// None
        /// </summary>
        None,
        
        /// <summary>
        /// MD5
        /// </summary>
        MD5,
        
        /// <summary>
        /// RIPEMD160
        /// </summary>
        RIPEMD160,
        
        /// <summary>
        /// SHA1
        /// </summary>
        SHA1,
        
        /// <summary>
        /// SHA256
        /// </summary>
        SHA256,
        
        /// <summary>
        /// SHA384
        /// </summary>
        SHA384,
        
        /// <summary>
        /// SHA512
        /// </summary>
        SHA512,
    }
}
