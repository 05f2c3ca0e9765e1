/*
 * A browse filter over the databanks held by the component bank repository. ProcessChangedEntities
 * compares the repository's revision with the last one this filter saw. When they differ, it
 * reloads the repository and returns either one entity per databank name ("DatabankList") or the
 * attributes of the one named databank ("DatabankInfo"). It then stores the new revision, so a
 * later call with no change returns false and null entities. The repository comes from the
 * provider on first use.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.FrontEnd.IBrowseImplementation;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;
using SimCentral.Server.LibraryManagement.Engineering.Fluids.Component;

namespace SimCentral.Server.FrontEnd.Entities.Databanks
{
    internal class DatabankFilterInfo : IFilterInfo
    {
        public Guid FilterId { get; set; }

        public long Key { get; set; }
        public long ObjectKey { get; set; }
        public string DataType { get; set; }

        public bool IsPaging { get; set; }

        public string DependencyDataType { get; set; }

        // databank name
        public string DatabankItemName { get;  set; }

        public long ObjectId { get; set; }
        /// <summary>
        /// Created empty in the constructor. It is get-only, so callers can fill it but not replace
        /// it.
        /// </summary>
        public StringCollection PropertiesToInclude { get; }
        public long RevisionNumber { get; set; }
        public long DependencyRevisionNumber { get; set; }

        /// <summary>
        /// Lazy calls the provider at most once, on the first Value access, and reuses that
        /// repository for the life of the filter.
        /// </summary>
        private readonly Lazy<ILibraryComponentBankRepository> libraryComponentBankRepository;

        public DatabankFilterInfo(Func<ILibraryComponentBankRepository> componentBankRepositoryProvider)
        {
            componentBankRepositoryProvider.ThrowIfNullArgument(nameof(componentBankRepositoryProvider));
            libraryComponentBankRepository = new Lazy<ILibraryComponentBankRepository>(componentBankRepositoryProvider);
            PropertiesToInclude = new StringCollection();

        }

        /// <summary>
        /// The delta overload ignores the added, updated and deleted collections and
        /// isDeltaCalculated. It always produces a full result through the shorter overload.
        /// </summary>
        public bool ProcessChangedEntities(IHelper helper, Dictionary<Guid, EntityInfoCache> lastEntityInfoCacheMap, ref bool isInitialResult, out EntityInfoCollection currentEntities, ref bool isDeltaCalculated,
                                            EntityInfoCollection added, EntityInfoCollection updated, StringCollection deleted, long independentRevisionNumber)
        {
            return ProcessChangedEntities(helper, lastEntityInfoCacheMap, ref isInitialResult, out currentEntities);
        }

        /// <summary>
        /// The first call for a FilterId adds an empty cache entry and marks the result as initial.
        /// RevisionNumber starts at 0. For example, if the repository is at 5, the first call
        /// reloads and stores 5, and the next call at 5 returns false. A DataType other than the
        /// two handled names returns false and leaves RevisionNumber unchanged.
        /// </summary>
        public bool ProcessChangedEntities(IHelper helper, Dictionary<Guid, EntityInfoCache> lastEntityInfoCacheMap, ref bool isInitialResult,
                                                out EntityInfoCollection currentEntities)
        {
            currentEntities = null;

            if (!lastEntityInfoCacheMap.ContainsKey(FilterId))
            {
                isInitialResult = true;
                lastEntityInfoCacheMap.Add(FilterId, new EntityInfoCache());
            }

            if (libraryComponentBankRepository.Value.RevisionNumber != RevisionNumber)
            {
                if ("DatabankList".Equals(DataType, StringComparison.Ordinal))
                {
                    return GetDatabankListEntities(ref currentEntities);
                }

                if ("DatabankInfo".Equals(DataType, StringComparison.Ordinal))
                {
                    // A detail result is marked initial every time it is produced, not only on the
                    // first call.
                    isInitialResult = true;
                    return GetDatabankDetailEntities(ref currentEntities, DatabankItemName);
                }
            }

            return false;
        }

        /// <summary>
        /// No deletions are held back: the list is always empty and the result is always false.
        /// </summary>
        public bool CommitTwoPhasedDeletedEntities(IEnumerable<string> entities, out IList<string> filteredEntities)
        {
            filteredEntities = new List<string>();

            return false;
        }

        private bool GetDatabankListEntities(ref EntityInfoCollection currentEntities)
        {
            // The revision is read after TestReload, so the stored number belongs to the data just
            // returned.
            libraryComponentBankRepository.Value.TestReload();
            currentEntities = ProcessEntitiesForDatabankList();

            RevisionNumber = libraryComponentBankRepository.Value.RevisionNumber;

            return true;
        }

        private EntityInfoCollection ProcessEntitiesForDatabankList()
        {
            return AddProcessedEntities(new List<string>(libraryComponentBankRepository.Value.Databanks.Keys));
        }

        private static EntityInfoCollection AddProcessedEntities(List<string> allDatabanks)
        {
            var currentEntities = new EntityInfoCollection();

            foreach (var entityInfo in ProcessAttributesCollectionForDatabanks(allDatabanks))
            {
                currentEntities.Add(entityInfo);
            }
            return currentEntities;
        }

        /// <summary>
        /// Each databank name becomes one entity keyed by that name, with its attributes built by
        /// the factory.
        /// </summary>
        private static IEnumerable<EntityInfo> ProcessAttributesCollectionForDatabanks(IEnumerable<string> objectHierarchy)
        {
            var currentEntities = new EntityInfoCollection();
            var attributesObjectFactory = new DatabankAttributesObjectFactory();

            foreach (string databank in objectHierarchy)
            {
                AddAttributeToCurrentEntities(currentEntities, attributesObjectFactory, databank);
            }
            return currentEntities;
        }

        private static void AddAttributeToCurrentEntities(EntityInfoCollection currentEntities, DatabankAttributesObjectFactory attributesObjectFactory, string databank)
        {
            var attributesCollection = attributesObjectFactory.GetAttributes(databank);

            // Revision is fixed at 1 for every entity.
            var results = new EntityInfo
            {
                UniqueKey = databank,
                ValueCollection = attributesCollection,
                Revision = 1
            };
            currentEntities.Add(results);
        }

        private bool GetDatabankDetailEntities(ref EntityInfoCollection currentEntities, string databankName)
        {
            libraryComponentBankRepository.Value.TestReload();
            currentEntities = AddEntityAttributesForDatabankData(databankName);

            RevisionNumber = libraryComponentBankRepository.Value.RevisionNumber;

            return true;
        }

        private EntityInfoCollection AddEntityAttributesForDatabankData(string databankName)
        {
            var currentEntities = new EntityInfoCollection();
            var attributesObjectFactory = new DatabankAttributesObjectFactory();

            // An unknown databank name gives an empty collection. The caller still returns true
            // and stores the new revision.
            if (libraryComponentBankRepository.Value.Databanks.ContainsKey(databankName))
            {
                var attributesCollection = attributesObjectFactory.GetAttributes(libraryComponentBankRepository.Value, databankName);
                var results = new EntityInfo
                {
                    UniqueKey = databankName,
                    ValueCollection = attributesCollection,
                    Revision = 1
                };
                currentEntities.Add(results);
            }

            return currentEntities;
        }
    }
}
