namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents the definition of filter types return by SelectBrowseFilter
    /// </summary>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18053")]
    [XmlTypeAttribute(Namespace = "http://ArchestrAServices.Contract")]
    public enum FilterType
    {
        /// <summary>
        /// Entity
        /// </summary>
        Entity,
        /// <summary>
        /// Attribute
        /// </summary>
        Attribute
    }
}
