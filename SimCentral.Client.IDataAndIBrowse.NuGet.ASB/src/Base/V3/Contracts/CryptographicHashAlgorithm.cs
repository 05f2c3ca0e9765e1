namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts {
    
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    public enum CryptographicHashAlgorithm {
        
        MD5,
        
        RIPEMD160,
        
        SHA1,
        
        SHA256,
        
        SHA384,
        
        SHA512,
    }
}
