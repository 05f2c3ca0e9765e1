namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts {
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18058")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://asb.contracts.idata.data/20111111")]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace="http://asb.contracts.idata.data/20111111", IsNullable=false)]
    public enum ItemIdentityType {
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        Id,
        
        /// <remarks/>
        NameAndId,
    }
}
