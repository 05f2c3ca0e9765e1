namespace SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data {
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Xml;
    using System.Xml.Serialization;
    using Enum=System.Enum;
    
    
    /// <summary>
    /// Specifies the action to be taken on an object upon deployment.
    /// </summary>
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    [XmlRootAttribute(Namespace="urn:data.config.asb.iom:1", IsNullable=false)]
    public enum ActionForDeploy {
        
        /// <summary>
        /// Skip
        /// </summary>
        Skip,
        
        /// <summary>
        /// Redeploy
        /// </summary>
        Redeploy,
        
        /// <summary>
        /// DeployNew
        /// </summary>
        DeployNew,
        
        /// <summary>
        /// DeployBoth
        /// </summary>
        DeployBoth,
    }
}
