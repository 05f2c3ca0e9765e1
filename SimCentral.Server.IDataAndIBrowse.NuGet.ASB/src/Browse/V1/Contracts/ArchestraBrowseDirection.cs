namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <summary>
    /// The BrowseDirection options supported by ArchestrA Browse
    /// </summary>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18053")]
    [XmlTypeAttribute(Namespace = "http://ArchestrAServices.Contract")]
    public enum ArchestraBrowseDirection
    {
        /// <summary>
        /// Represents the forward/down direction option
        /// </summary>
        ForwardOrDown,
        /// <summary>
        /// Represents the backward/up direction option
        /// </summary>
        ReverseOrUp,
        /// <summary>
        /// When direction option is unknown
        /// </summary>
        Unknown
    }
}
