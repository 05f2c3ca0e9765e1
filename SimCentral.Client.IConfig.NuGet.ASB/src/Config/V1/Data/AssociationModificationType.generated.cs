namespace SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data {
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Xml;
    using System.Xml.Serialization;
    using Enum=System.Enum;
    
    
    /// <summary>
    /// Specifies the type of association modification being undertaken.
    /// </summary>
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18053")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public enum AssociationModificationType {
        
        /// <summary>
        /// Left
        /// </summary>
        Left,
        
        /// <summary>
        /// Right
        /// </summary>
        Right,
    }
}
