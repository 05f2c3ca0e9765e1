using System;
using System.Collections.Generic;
using System.Linq;

using Ixvoto.Utilities;

using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    /// <summary>
    /// Provides implementation dependent Repository data used by the main Repository class.
    /// </summary>
    [System.CLSCompliant(false)]
    public class RepositoryFilterInfo : IFilterInfo
    {
        private readonly IUomManager uomManager;

        /// <summary>
        /// Gets or sets the filter information's filter identifier
        /// </summary>
        public Guid FilterId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryFilterInfo"/> class.
        /// </summary>
        public RepositoryFilterInfo()
        {
            PropertiesToInclude = new StringCollection();
            // The UOM manager is resolved once at construction and reused for every later refresh
            // of this filter.
            this.uomManager = DependencyContainer.ServiceProvider.GetService<IUomManager>(DependencyContainer.ServiceProvider.Instance);
        }

        /// <summary>
        /// Gets or sets Key associated with the repository object.
        /// </summary>
        public long Key { get; set; }

        /// <summary>
        /// Gets or sets ObjectKey
        /// </summary>
        public long ObjectKey { get; set; }

        /// <summary>
        /// Gets or sets Type of data stored in repository.
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// Whether or not this is a paging call
        /// </summary>
        public bool IsPaging { get; set; }

        /// <summary>
        /// Gets or sets DependencyDataType
        /// </summary>
        public string DependencyDataType { get; set; }

        /// <summary>
        /// Gets or sets Simulation name to be used in filtering.
        /// </summary>
        public string RepositoryItemName { get; set; }

        /// <summary>
        /// Gets or sets the object ID associated with the repository object.
        /// </summary>
        public long ObjectId { get; set; }

        /// <summary>
        /// Gets Properties to include in the result.
        /// </summary>
        public StringCollection PropertiesToInclude{get;}

        /// <summary>
        /// Gets or sets RevisionNumber
        /// </summary>
        public long RevisionNumber { get; set; }

        /// <summary>
        /// Gets or sets Revision Number of a template
        /// </summary>
        public long TemplateRevisionNumber { get; set; }

        /// <inheritdoc/>
        public long DependencyRevisionNumber { get; set; }

        #region IFilterInfo.ProcessChangedEntities

        /// <summary>
        /// This handles <see cref="IFilterInfo"/> processing.  There are 2 different ways implementers can processing changed <see cref="EntityInfo"/> delta records:
        /// 1) Use the full refresh
        /// </summary>
        /// <param name="helper">The helper has specific information to the Repository and holds a reference to the Framework.</param>
        /// <param name="lastEntityInfoCacheMap">The last <see cref="EntityInfoCache">Cache</see> of <see cref="EntityInfo">EntityInfos</see> for every repository change.</param>
        /// <param name="isInitialResult">Because the full result flags are implementor defined they need to be, consistently, set by the implementor.</param>
        /// <param name="currentEntities">The current collection of objects.  This collection does not need to be ordered.</param>
        /// <param name="isDeltaCalculated">this gets whether the deltas are calculated or not</param>
        /// <param name="added">added entities list</param>
        /// <param name="updated">updated entities</param>
        /// <param name="deleted">deleted entities</param>
        /// <param name="independentRevisionNumber">The independent revision number involved in changed entities</param>
        /// <returns>True if there have been changes otherwise false.</returns>
        public bool ProcessChangedEntities(IHelper helper, Dictionary<Guid, EntityInfoCache> lastEntityInfoCacheMap, ref bool isInitialResult, out EntityInfoCollection currentEntities, ref bool isDeltaCalculated, EntityInfoCollection added, EntityInfoCollection updated, StringCollection deleted, long independentRevisionNumber)
        {
            // The extra delta arguments are ignored; this filter always gives a full refresh
            // through the shorter overload.
            return this.ProcessChangedEntities(helper, lastEntityInfoCacheMap, ref isInitialResult, out currentEntities);
        }

        /// <summary>
        /// This handles <see cref="IFilterInfo"/> processing.  There are 2 different ways implementers can processing changed <see cref="EntityInfo"/> delta records:
        /// 1) Use the full refresh
        /// </summary>
        /// <param name="helper">The helper has specific information to the Repository and holds a reference to the Framework.</param>
        /// <param name="lastEntityInfoCacheMap">The last <see cref="EntityInfoCache">Cache</see> of <see cref="EntityInfo">EntityInfos</see> for every repository change.</param>
        /// <param name="isInitialResult">Because the full result flags are implementor defined they need to be, consistently, set by the implementor.</param>
        /// <param name="currentEntities">The current collection of objects.  This collection does not need to be ordered.</param>
        /// <returns>True if there have been changes otherwise false.</returns>
        public bool ProcessChangedEntities(IHelper helper, Dictionary<Guid, EntityInfoCache> lastEntityInfoCacheMap, ref bool isInitialResult, out EntityInfoCollection currentEntities)
        {
            // Stays null whenever false is returned, meaning nothing changed or the data type is
            // not recognised.
            currentEntities = null;
            // A filter id seen for the first time marks the result as initial and gets an empty
            // cache, so later calls with the same id are not initial.
            if (!lastEntityInfoCacheMap.ContainsKey(this.FilterId))
            {
                isInitialResult = true;
                lastEntityInfoCacheMap.Add(this.FilterId, new EntityInfoCache());
            }

            // Data type names are matched ordinally and case-sensitively; an unknown type falls
            // through to return false, and a null DataType throws here.
            if (DataType.Equals("UOMSlateList", StringComparison.Ordinal))
            {
                // The list is rebuilt only when the manager's revision differs from the one last
                // sent, which also covers a revision that went backwards.
                if (this.uomManager.RevisionNumber != this.RevisionNumber)
                {
                    return this.GetUomSlateListEntities(ref currentEntities);
                }
            }
            else if (DataType.Equals("SimulationTemplatesInfo", StringComparison.Ordinal))
            {
                var simulationManager = DependencyContainer.ServiceProvider.GetService<ISimulationTemplateManager>(DependencyContainer.ServiceProvider.Instance);

                if (simulationManager.RevisionNumber != this.TemplateRevisionNumber)
                {
                    return this.GetSimulationTemplate(simulationManager, out currentEntities);
                }
            }
            else if (DataType.Equals("UOMSlateInfo", StringComparison.Ordinal))
            {
                var simInfo = this.GetSlateWithRepositoryItemName();
                // A slate that is not found, or whose revision was already sent, produces no
                // update.
                if (simInfo != null && simInfo.Revision != this.RevisionNumber)
                {
                    return this.GetUomSlateDetailEntities(ref currentEntities, simInfo);
                }
            }

            return false;
        }
        #endregion IFilterInfo.ProcessChangedEntities

        /// <summary>
        /// This is the 2nd part of 2 way deletion in order to allow filters to determine if the deleted entities should be sent.
        /// </summary>
        /// <param name="entities">The candidate enumeration of keys for the delete list.</param>
        /// <param name="filteredEntities">The filtered out of entities to return.</param>
        /// <returns>Indication to whether there are entities to be sent.</returns>
        public bool CommitTwoPhasedDeletedEntities(IEnumerable<string> entities, out IList<string> filteredEntities)
        {
            // Deletions are never sent by this filter, so the filtered list is always empty.
            filteredEntities = new List<string>();
            return false;
        }

        /// <summary>
        /// To load the simulation templates from the template manager.
        /// </summary>
        /// <param name="simulationManager">The simulation manager</param>
        /// <param name="currentEntities">Entity info results</param>
        /// <returns>true if successful</returns>
        private bool GetSimulationTemplate(ISimulationTemplateManager simulationManager, out EntityInfoCollection currentEntities)
        {
            currentEntities = new EntityInfoCollection();
            var templates = simulationManager.Templates;

            var attributesObjectFactory = new RepositoryAttributesObjectFactory();

            foreach (var template in templates)
            {
                ProcessTemplate(currentEntities, attributesObjectFactory, template);
            }

            // The stored revision only moves forward; an older manager revision still rebuilds the
            // templates but leaves the stored value unchanged.
            if (this.TemplateRevisionNumber < simulationManager.RevisionNumber)
            {
                this.TemplateRevisionNumber = simulationManager.RevisionNumber;
            }

            return true;
        }

        private static void ProcessTemplate(EntityInfoCollection currentEntities, RepositoryAttributesObjectFactory attributesObjectFactory, ISimulationTemplate simulationTemplate)
        {
            var attributes = attributesObjectFactory.GetAttributes(simulationTemplate);

            var entityInfo = new EntityInfo()
            {
                UniqueKey = simulationTemplate.Id,
                ValueCollection = attributes,
                Revision = simulationTemplate.RevisionNumber
            };
            currentEntities.Add(entityInfo);
        }

        #region UomSlateProcessing

        private UomSlate GetSlateWithRepositoryItemName()
        {
            // Names are compared with ordinal equality and the first match wins if names repeat.
            return this.uomManager.SlatesWithVariableTypes.FirstOrDefault(x => x.Name == this.RepositoryItemName);
        }

        private bool GetUomSlateDetailEntities(ref EntityInfoCollection currentEntities, UomSlate slate)
        {
            currentEntities = AddEntityAttributesForUomData(slate);
            // Recording the slate's revision stops the same slate being sent again until it
            // changes.
            this.RevisionNumber = slate.Revision;
            return true;
        }

        private bool GetUomSlateListEntities(ref EntityInfoCollection currentEntities)
        {
            currentEntities = this.ProcessEntitiesForUOMList();
            // Slate list and slate detail share RevisionNumber; each filter holds only one data
            // type, so they do not collide.
            this.RevisionNumber = this.uomManager.RevisionNumber;
            return true;
        }

        private EntityInfoCollection ProcessEntitiesForUOMList()
        {
            return AddProcessedEntities(this.uomManager.SlatesWithVariableTypes.ToList());
        }

        private static EntityInfoCollection AddEntityAttributesForUomData(UomSlate uomSlate)
        {
            var currentEntities = new EntityInfoCollection();

            // The detail view builds its attributes with a factory constructed with true, unlike
            // the list view, which uses the default factory.
            var attributesObjectFactory = new RepositoryAttributesObjectFactory(true);
            var attributes = attributesObjectFactory.GetAttributes(uomSlate);

            var entityInfo = new EntityInfo()
            {
                UniqueKey = uomSlate.Name,
                ValueCollection = attributes,
                Revision = uomSlate.Revision
            };
            currentEntities.Add(entityInfo);
            return currentEntities;
        }

        private static EntityInfoCollection AddProcessedEntities(List<UomSlate> allObjects)
        {
            var currentEntities = new EntityInfoCollection();
            foreach (var entity in ProcessAttributesCollectionForUom(allObjects))
            {
                currentEntities.Add(entity);
            }

            return currentEntities;
        }

        private static IEnumerable<EntityInfo> ProcessAttributesCollectionForUom(IEnumerable<UomSlate> objectHierarchy)
        {
            // Every slate becomes one record, so an empty slate list yields an empty collection
            // and still reports a change.
            var currentEntities = new EntityInfoCollection();

            var attributesObjectFactory = new RepositoryAttributesObjectFactory();

            foreach (var uomSlate in objectHierarchy)
            {
                AddAttributeToCurrentEntities(currentEntities, attributesObjectFactory, uomSlate);
            }

            return currentEntities;
        }

        private static void AddAttributeToCurrentEntities(EntityInfoCollection currentEntities, RepositoryAttributesObjectFactory attributesObjectFactory, UomSlate uomSlate)
        {
            var attributes = attributesObjectFactory.GetAttributes(uomSlate);

            var entityInfo = new EntityInfo()
            {
                UniqueKey = uomSlate.Name,
                ValueCollection = attributes,
                Revision = uomSlate.Revision
            };
            currentEntities.Add(entityInfo);
        }
        #endregion
    }
}
