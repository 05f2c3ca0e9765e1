/*
 * Marks a class for MEF export under the caller-given contract type, and attaches a related-type
 * string as metadata that importers read through IBrowseTypeAttributesMetataData, since the class
 * carries MetadataAttribute.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Export browse type attributes
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    [MetadataAttribute]
    public sealed class BrowseTypeAttributesAttribute : ExportAttribute, IBrowseTypeAttributesMetataData
    {
        /// <summary>
        /// contractType goes to ExportAttribute as the export contract; relatedType is stored as
        /// given, with no null or empty check.
        /// </summary>
        public BrowseTypeAttributesAttribute(string relatedType, Type contractType)
            : base(contractType)
        {
            RelatedType = relatedType;
        }

        /// <summary>
        /// Gets related types.
        /// </summary>
        public string RelatedType { get; private set; }
    }
}
