namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <summary>
    /// The relationship type enumeration represents the supported types of the relationship in ArchestrA Browse
    /// </summary>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18053")]
    [XmlTypeAttribute(Namespace = "http://ArchestrAServices.Contract")]
    public enum ArchestraRelationshipType
    {
        /// <summary>
        /// Hierarchical relationship
        /// </summary>
        Hierarchical,
        /// <summary>
        /// Network relationship
        /// </summary>
        Network,
        /// <summary>
        /// When type is unknown
        /// </summary>
        Unknown
    }
}
