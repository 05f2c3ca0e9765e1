#pragma warning disable 1591

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18058")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://asb.contracts.idata.data/20111111")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://asb.contracts.idata.data/20111111", IsNullable=false)]
    public enum ItemReferenceType {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        Absolute,
        
        /// <remarks/>
        Hierarchical,
        
        /// <remarks/>
        Relative,
    }
}

#pragma warning restore 1591
