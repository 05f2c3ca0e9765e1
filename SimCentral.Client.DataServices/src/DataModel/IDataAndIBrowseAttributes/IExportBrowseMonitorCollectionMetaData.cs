/*
 * Declares a read-only contract with one member, RelatedCollection, which reports a collection as
 * a Type.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System;
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    public interface IExportBrowseMonitorCollectionMetaData
    {

        Type RelatedCollection { get; }
    }
}
