/*
 * Marks a class for MEF export under the fixed IBrowseMonitorCollection contract, with a related
 * collection type attached as metadata that importers read through
 * IExportBrowseMonitorCollectionMetaData.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Export attribute type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    [MetadataAttribute]
    public class ExportBrowseMonitorCollectionAttribute : ExportAttribute, IExportBrowseMonitorCollectionMetaData
    {
        /// <summary>
        /// Only the related type varies from one use to the next; the contract passed to the base
        /// is always IBrowseMonitorCollection.
        /// </summary>
        public ExportBrowseMonitorCollectionAttribute(Type relatedCollection)
            : base(typeof(IBrowseMonitorCollection))
        {
            // Stored without a null check, so a null type reaches importers as null metadata.
            this.RelatedCollection = relatedCollection;
        }

        /// <summary>
        /// Gets related type for the IBrowseMonitorCollection export
        /// </summary>
        public Type RelatedCollection { get; }
    }
}
