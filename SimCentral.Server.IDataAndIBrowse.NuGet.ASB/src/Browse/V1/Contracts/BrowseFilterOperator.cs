namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <summary>
    /// Served as the basis for applying Add/Delete browse filter
    /// </summary>
    [SerializableAttribute()]
    [GeneratedCodeAttribute("System.Xml", "4.0.30319.18053")]
    [XmlTypeAttribute(Namespace = "http://ArchestrAServices.Contract")]
    public enum BrowseFilterOperator
    {
        /// <summary>
        /// Equal operator
        /// </summary>
        Equal,
        /// <summary>
        /// Not Equal operator
        /// </summary>
        NotEqual,
        /// <summary>
        /// Less Than operator
        /// </summary>
        LessThan,
        /// <summary>
        /// Less Than Or Equal operator
        /// </summary>
        LessThanOrEqual,
        /// <summary>
        /// Greater Than operator
        /// </summary>
        GreaterThan,
        /// <summary>
        /// Greater Than Or Equal operator
        /// </summary>
        GreaterThanOrEqual,
        /// <summary>
        /// Like operator
        /// </summary>
        Like,
        /// <summary>
        /// Not Like operator
        /// </summary>
        NotLike,
        /// <summary>
        /// Between operator
        /// </summary>
        Between,
        /// <summary>
        /// NotBetween operator
        /// </summary>
        NotBetween,
        /// <summary>
        /// In operator
        /// </summary>
        In,
        /// <summary>
        /// NotIn operator
        /// </summary>
        NotIn,
        /// <summary>
        /// Match operator (LIKE)
        /// </summary>
        Match
    }
}
