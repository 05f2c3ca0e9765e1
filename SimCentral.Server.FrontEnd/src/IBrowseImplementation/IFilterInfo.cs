using Ixvoto.Utilities.IBrowse;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using System;
using System.Collections.Generic;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    /// <summary>
    /// In ProcessChangedEntities, isInitialResult and isDeltaCalculated are ref, so the filter
    /// reads the caller's values and may change them, while currentEntities is always assigned. In
    /// the second overload, added, updated and deleted are passed by value: the filter can change
    /// their contents but cannot swap the caller's instances. CommitTwoPhasedDeletedEntities must
    /// always assign filteredEntities.
    /// </summary>
    public interface IFilterInfo
    {
        Guid FilterId { get; set; }
        long Key { get; set; }
        long ObjectKey { get; set; }
        string DataType { get; set; }
        bool IsPaging { get; set; }
        string DependencyDataType { get; set; }
        /// <summary>
        /// The property has no setter, so callers change the collection's contents, not the
        /// instance.
        /// </summary>
        StringCollection PropertiesToInclude { get; }
        /// <summary>
        /// Kept apart from DependencyRevisionNumber. The second ProcessChangedEntities overload
        /// also takes a separate independent revision number.
        /// </summary>
        long RevisionNumber { get; set; }
        long DependencyRevisionNumber { get; set; }

        /// <summary>
        /// Processes the changed entities.
        /// </summary>
        /// <param name="helper">The helper.</param>
        /// <param name="lastEntityInfoCacheMap">The last entity information cache map.</param>
        /// <param name="isInitialResult">if set to <c>true</c> [is initial result].</param>
        /// <param name="currentEntities">The current entities.</param>
        bool ProcessChangedEntities(
            IHelper helper,
            Dictionary<Guid, EntityInfoCache> lastEntityInfoCacheMap,
            ref bool isInitialResult,
            out EntityInfoCollection currentEntities
        );

        /// <summary>
        /// Processes the changed entities.
        /// </summary>
        /// <param name="helper">The helper.</param>
        /// <param name="lastEntityInfoCacheMap">The last entity information cache map.</param>
        /// <param name="isInitialResult">if set to <c>true</c> [is initial result].</param>
        /// <param name="currentEntities">The current entities.</param>
        /// <param name="isDeltaCalculated">added, updated and deleted is calculated by collecting information from entities with modified time</param>
        /// <param name="added">The added.</param>
        /// <param name="updated">The updated.</param>
        /// <param name="deleted">The deleted.</param>
        bool ProcessChangedEntities(
            IHelper helper,
            Dictionary<Guid, EntityInfoCache> lastEntityInfoCacheMap,
            ref bool isInitialResult,
            out EntityInfoCollection currentEntities,
            ref bool isDeltaCalculated,
            EntityInfoCollection added,
            EntityInfoCollection updated,
            StringCollection deleted,
            long independentRevisionNumber
        );

        /// <summary>
        /// Commits the two phased deleted entities.
        /// </summary>
        /// <param name="entities">The entities.</param>
        /// <param name="filteredEntities">The filtered entities.</param>
        bool CommitTwoPhasedDeletedEntities(IEnumerable<string> entities, out IList<string> filteredEntities);
    }
}
