namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts {
    
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute("SharedSecretType", Namespace="urn:data.asb.iom:3", IsNullable=false)]
    public enum SharedSecretType {
        
        Passphrase,
        
        Base64ByteArray,
        
        Base64X509v3Certificate,
    }
}
