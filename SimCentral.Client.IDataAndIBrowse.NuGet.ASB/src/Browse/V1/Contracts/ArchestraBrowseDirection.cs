namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts {
    
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18053")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Contract")]
    public enum ArchestraBrowseDirection {
        
        ForwardOrDown,
        
        ReverseOrUp,
        
        Unknown,
    }
}
