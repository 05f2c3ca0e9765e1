namespace SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data {
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Xml;
    using System.Xml.Serialization;
    using Enum=System.Enum;
    
    
    /// <summary>
    /// Specifies the type of detected change.
    /// </summary>
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18058")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public enum DetectedChangeType {
        
        /// <summary>
        /// EntityAdded
        /// </summary>
        EntityAdded,
        
        /// <summary>
        /// EntityModified
        /// </summary>
        EntityModified,
        
        /// <summary>
        /// EntityDeleted
        /// </summary>
        EntityDeleted,
        
        /// <summary>
        /// AssociationAdded
        /// </summary>
        AssociationAdded,
        
        /// <summary>
        /// AssociationModified
        /// </summary>
        AssociationModified,
        
        /// <summary>
        /// AssociationDeleted
        /// </summary>
        AssociationDeleted,
    }
}
