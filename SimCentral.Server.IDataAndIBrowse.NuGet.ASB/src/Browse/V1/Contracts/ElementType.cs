namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <summary>
    /// Type of the element
    /// </summary>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18053")]
    [XmlTypeAttribute(Namespace = "http://ArchestrAServices.Contract")]
    public enum ElementType
    {
        /// <summary>
        /// Entity Element
        /// </summary>
        Entity,
        /// <summary>
        /// Facet Element
        /// </summary>
        Facet,
        /// <summary>
        /// Method Element
        /// </summary>
        Method,
        /// <summary>
        /// Attribute Element
        /// </summary>
        Attribute
    }
}
