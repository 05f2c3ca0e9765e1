namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data {
    using System;
    using System.CodeDom.Compiler;
    using System.Xml;
    using System.Xml.Serialization;
    using Enum=System.Enum;
    
    
    /// <summary>
    /// Specifies the current state of the operation.
    /// </summary>
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [SerializableAttribute()]
    [XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    [XmlRootAttribute(Namespace="urn:data.asb.iom:3", IsNullable=false)]
    public enum OperationState {
        
        /// <summary>
        /// Pending
        /// </summary>
        Pending,
        
        /// <summary>
        /// OnGoing
        /// </summary>
        OnGoing,
        
        /// <summary>
        /// Complete
        /// </summary>
        Complete,
        
        /// <summary>
        /// CancelRequested
        /// </summary>
        CancelRequested,
        
        /// <summary>
        /// Cancelled
        /// </summary>
        Cancelled,
    }
}
