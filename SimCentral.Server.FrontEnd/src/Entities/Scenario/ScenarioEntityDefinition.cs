/*
 * Describes scenarios to the browse layer and lists one scenario's commands as entity rows. The
 * Get*Properties methods name which GetJson keys hold strings or enums and which hold booleans, so
 * those lists and GetJson must change together. Both GetEntities and GetEntitiesForExcel hand out
 * the simulation's scenarios. ProcessEntities finds the scenario whose ObjectId equals the
 * filter's ObjectKey, then turns each of its commands into an EntityInfo through the supplied
 * attributes factory.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Server.FrontEnd.IBrowseImplementation;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Entities.Scenario
{
    [Export(typeof(IEntityDefinition))]
    [Export(typeof(IEntityProvider<ISimulation>))]
    [Export("Simulation", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ScenarioEntityDefinition : IEntityDefinition, IEntitySerializer, IEntityProvider<ISimulation>
    {
        public string Name => "Scenario";

        /// <summary>
        /// These names match GetJson keys. RunState is listed with the strings because GetJson
        /// sends it as its declared name, not as a number.
        /// </summary>
        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            return new List<string>
            {
                "Name",
                "ErrorMessage",
                "Description",
                "RunState"
            };
        }

        public IReadOnlyCollection<string> GetIntProperties()
        {
            // Each property kind that has no members in the scenario JSON returns null here and in
            // the getters below, rather than an empty list.
            return null;
        }

        public IReadOnlyCollection<string> GetBoolProperties()
        {
            return new List<string>
            {
                "IsParserError",
                "IsStaleError",
                "IsInputError",
                "IsSolverError",
                "IsChildRun"
            };
        }

        public IReadOnlyCollection<string> GetArrayObjectProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetObjectProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetDoubleProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetLongProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetDictionaryProperties()
        {
            return null;
        }

        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.Scenario;

        /// <summary>
        /// Only Scenario instances get the full shape. The four error flags are lifted out of
        /// ErrorState under the names listed in GetBoolProperties.
        /// </summary>
        public object GetJson(ISimObject simObject)
        {
            if (simObject is SimulationBuilding.Engineering.Scenarios.Scenario scenario)
            {
                return new
                {
                    scenario.ItemTypeString,
                    ObjectKey = scenario.ObjectId,
                    scenario.Name,
                    IsParserError = scenario.ErrorState.HasParserError,
                    IsStaleError = scenario.ErrorState.HasStaleError,
                    IsInputError = scenario.ErrorState.HasInputError,
                    IsSolverError = scenario.ErrorState.HasSolverError,
                    RunState = scenario.RunState.ToDeclaredName(),
                    scenario.ErrorMessage,
                    scenario.Description,
                    scenario.IsChildRun
                };
            }

            // Any other object gets only its type, id and name. Here the id goes out under the key
            // ObjectId, not the ObjectKey used above.
            return new { simObject.ItemTypeString, simObject.ObjectId, simObject.Name };
        }

        public GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.None;

        public EntityInfoCollection ProcessEntities(ISimulation objectContext, IFilterInfo context,
            AttributesObjectFactoryBase attributesObjectFactory)
        {
            // First throws InvalidOperationException when no scenario has the filter's ObjectKey,
            // so the key must name a scenario in this simulation.
            var activeCommands =
                objectContext.Scenarios.First(s => s.ObjectId == context.ObjectKey).Commands;
            return AddCommand(activeCommands, attributesObjectFactory, objectContext);
        }

        public IBrowseMonitors ProvidingEntities => IBrowseMonitors.Scenario;

        public IEnumerable<ISimObject> GetEntities(ISimulation objectContext)
        {
            return objectContext.Scenarios;
        }

        public IEnumerable<ISimObject> GetEntitiesForExcel(ISimulation objectContext)
        {
            // This returns the same set as GetEntities, so every scenario is exported to Excel.
            return objectContext.Scenarios;
        }

        private static EntityInfoCollection AddCommand(IEnumerable<ScenarioCommand> commands,
            AttributesObjectFactoryBase attributesObjectFactory, ISimulation simulation)
        {
            // Rows are added in the order the scenario yields its commands; an empty command list
            // gives an empty collection.
            var currentEntities = new EntityInfoCollection();
            foreach (var sCommand in commands)
            {
                CreateCurrentEntities(attributesObjectFactory, sCommand, currentEntities, simulation);
            }

            return currentEntities;
        }

        private static void CreateCurrentEntities(AttributesObjectFactoryBase attributesObjectFactory,
            ISimObject sCommand, EntityInfoCollection currentEntities, ISimulation simulation)
        {
            // Attributes are built for each command against the whole simulation, with null passed
            // as the third argument.
            ValueCollection attributes = attributesObjectFactory.GetAttributes(sCommand, simulation, null);

            // The command's name is the row key, and its revision travels with the row.
            var entityInfo = new EntityInfo
            {
                UniqueKey = sCommand.Name,
                ValueCollection = attributes,
                Revision = sCommand.Revision
            };

            currentEntities.Add(entityInfo);
        }
    }
}
