/*
 * Serves the logs held by a simulation's log manager to the browse layer. GetEntities reads them
 * straight from the manager, and ProcessEntities turns each one into an EntityInfo built from its
 * object id, the attributes the supplied factory produces and its revision. GetJson gives the
 * serialized shape of a single log, and nothing is offered for Excel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Server.FrontEnd.IBrowseImplementation;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.Logs
{
    /// <summary>
    /// The simulation's logs (its log manager's, each a SimObject of item type Log) as browse entities: among the
    /// simulation's own entities and as the Log monitor's, which the client's simulation log collection takes.
    /// </summary>
    [Export(typeof(IEntityDefinition))]
    [Export(typeof(IEntityProvider<ISimulation>))]
    [Export("Simulation", typeof(IEntitySerializer))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LogEntityDefinition : GenericEntityDefinition<ILog>, IEntityProvider<ISimulation>
    {
        public override string Name => "Log";

        public override SimObject.ItemTypes RelatedType => SimObject.ItemTypes.Log;

        public IBrowseMonitors ProvidingEntities => IBrowseMonitors.Log;

        public override GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.None;

        public override object GetJson(ISimObject simObject)
        {
            // The cast to ILog throws for any other object; the object id is published under the
            // name ObjectKey.
            return new { simObject.ItemTypeString, ObjectKey = simObject.ObjectId, simObject.Name, ((ILog)simObject).LogDetails };
        }

        public EntityInfoCollection ProcessEntities(ISimulation objectContext, IFilterInfo context,
            AttributesObjectFactoryBase attributesObjectFactory)
        {
            var currentEntities = new EntityInfoCollection();
            // Follows the order of the log manager's list; a manager without logs gives an empty
            // collection.
            foreach (var log in this.GetEntities(objectContext))
            {
                // The key is written with the invariant culture, so an id such as 1234 is always
                // "1234" whatever the server locale.
                currentEntities.Add(new EntityInfo
                {
                    UniqueKey = log.ObjectId.ToString(CultureInfo.InvariantCulture),
                    ValueCollection = attributesObjectFactory.GetAttributes(log, objectContext, null),
                    Revision = log.Revision
                });
            }

            return currentEntities;
        }

        public IEnumerable<ISimObject> GetEntities(ISimulation objectContext)
        {
            // Returns the manager's list itself, with no filtering by the filter info.
            return objectContext.GetLogManager().Logs;
        }

        public IEnumerable<ISimObject> GetEntitiesForExcel(ISimulation objectContext)
        {
            // Logs are never exported to Excel.
            return Array.Empty<ISimObject>();
        }
    }
}
