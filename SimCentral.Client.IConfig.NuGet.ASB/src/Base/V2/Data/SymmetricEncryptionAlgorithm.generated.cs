namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V2.Data {
    using System;
    using System.CodeDom.Compiler;
    using System.Xml;
    using System.Xml.Serialization;
    using Enum=System.Enum;
    
    
    /// <summary>
    /// Specifies a list of possible symmetric encryption algorithms that can be used to encrypt data.
    /// </summary>
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://archestra.services.common.data/20111111")]
    [XmlRootAttribute(Namespace="http://archestra.services.common.data/20111111", IsNullable=false)]
    public enum SymmetricEncryptionAlgorithm {
        
        /// <summary>
        /// None
        /// </summary>
        None,
        
        /// <summary>
        /// AES
        /// </summary>
        AES,
        
        /// <summary>
        /// DES
        /// </summary>
        DES,
        
        /// <summary>
        /// RC2
        /// </summary>
        RC2,
        
        /// <summary>
        /// Rijndael
        /// </summary>
        Rijndael,
        
        /// <summary>
        /// TripleDES
        /// </summary>
        TripleDES,
    }
}
