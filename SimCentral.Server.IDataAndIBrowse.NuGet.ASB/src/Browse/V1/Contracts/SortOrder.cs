namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents the specific sort order on a browse filter
    /// </summary>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [XmlTypeAttribute(Namespace = "http://ArchestrAServices.Contract")]
    [XmlRootAttribute(Namespace = "http://ArchestrAServices.Contract", IsNullable = false)]
    public enum SortOrder
    {
        /// <summary>
        /// Sort the filter attribute ascending
        /// </summary>
        Ascending,
        /// <summary>
        /// Sort the filter attribute descending
        /// </summary>
        Descending,
        /// <summary>
        /// Means don't sort
        /// </summary>
        Unknown
    }
}
