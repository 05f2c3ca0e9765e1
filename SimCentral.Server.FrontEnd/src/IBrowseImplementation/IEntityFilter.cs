/*
 * Disposable filter keyed by a settable source id that reports entities added, updated and deleted
 * as out collections; deletions come back as strings.
 */
using Ixvoto.Utilities.IBrowse;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;
using System;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    public interface IEntityFilter : IDisposable
    {
        long SourceId { get; set; }
        void GetChangedEntities(
            out EntityInfoCollection added,
            out EntityInfoCollection updated,
            out StringCollection deleted
        );
    }
}
