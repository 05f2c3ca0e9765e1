namespace SimCentral.Server.FrontEnd.Entities.ConnectionModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using Ixvoto.Utilities.IBrowse;
    using SimCentral.Server.FrontEnd.IBrowseImplementation;
    using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.Shared;

    /// <summary>
    /// The connection models data provider
    /// </summary>
    [Export(typeof(IEntityProvider<ISimulation>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ConnectionModelsProvider : IEntityProvider<ISimulation>
    {
        /// <summary>
        /// Gets the providing entities flag
        /// </summary>
        public IBrowseMonitors ProvidingEntities => IBrowseMonitors.ConnectionModels;

        /// <summary>
        /// This process entities method
        /// </summary>
        /// <param name="objectContext">The simulation object</param>
        /// <param name="context">The client context.</param>
        /// <param name="attributesObjectFactory">
        /// The streaming Object attributes.
        /// </param>
        /// <returns>Returns the entity info collection</returns>
        public EntityInfoCollection ProcessEntities(ISimulation objectContext, IFilterInfo context, AttributesObjectFactoryBase attributesObjectFactory)
        {
            // Every configured connection model becomes one entity, so an empty collection yields
            // an empty result rather than null.
            Collection<SimulationBuilding.Engineering.Models.ConnectionModelConfiguration> connectionModels = objectContext.ConnectionModels;
            var currentEntities = new EntityInfoCollection();

            foreach (SimulationBuilding.Engineering.Models.ConnectionModelConfiguration connectionModel in connectionModels)
            {
                // Attributes are built per model with the simulation as context, so the factory
                // sees the owning simulation for each entry.
                ValueCollection attributes = attributesObjectFactory.GetAttributes(connectionModel, objectContext);

                // The object id is formatted with the invariant culture so the unique key stays
                // the same whatever the server's culture is.
                var entityInfo = new EntityInfo
                {
                    UniqueKey = connectionModel.ObjectId.ToString(CultureInfo.InvariantCulture),
                    ValueCollection = attributes,
                    Revision = connectionModel.Revision
                };

                // Revision is copied from the model so clients can tell which entries changed
                // since their last read.
                currentEntities.Add(entityInfo);
            }

            return currentEntities;
        }

        /// <summary>
        /// Gets the entities of classes outside simulation category
        /// </summary>
        /// <param name="objectContext">The simulation object</param>
        /// <returns>Enumerable list</returns>
        public System.Collections.Generic.IEnumerable<ISimObject> GetEntities(ISimulation objectContext)
        {
            // Connection models are streamed only through ProcessEntities; this provider reports
            // no objects outside the simulation category.
            return Array.Empty<ISimObject>();
        }

        /// <summary>
        /// Gets the entities of classes outside simulation category for Excel
        /// </summary>
        /// <param name="objectContext">The simulation object</param>
        /// <returns>Enumerable list</returns>
        public System.Collections.Generic.IEnumerable<ISimObject> GetEntitiesForExcel(ISimulation objectContext)
        {
            // Nothing is exported to Excel for connection models, so callers always get an empty
            // sequence, never null.
            return Array.Empty<ISimObject>();
        }
    }
}
