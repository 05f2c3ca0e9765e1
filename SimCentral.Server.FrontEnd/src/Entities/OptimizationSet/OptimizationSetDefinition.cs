/*
 * Describes the optimization set entity to the browse and auto-complete services. It lists the
 * set's property names by value type and flattens an optimization set into an anonymous object.
 * For browsing, ProcessEntities finds the set whose ObjectId matches the filter's ObjectKey. It
 * then passes that set's variables through AddVariables and CreateCurrentEntities, which build one
 * EntityInfo per variable from the attributes factory. GetEntities returns every set held by the
 * simulation's optimization set manager, while the Excel listing is always empty. Both
 * ProcessEntities and GetEntities cast the simulation to ISimulationInternal to reach that
 * manager.
 */
namespace SimCentral.Server.FrontEnd.Entities.OptimizationSet
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using SimCentral.Server.FrontEnd.IBrowseImplementation;
    using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    using Ixvoto.Utilities.IBrowse;

    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
    using static SimCentral.Server.FrontEnd.Entities.GraphicalObjectDefinition;

    /// <summary>
    /// The class is exported under three contracts with a Shared creation policy, so every importer
    /// of these contracts gets the same single instance.
    /// </summary>
    [Export(typeof(IEntityDefinition))]
    [Export("Simulation", typeof(IEntitySerializer))] // This is used by Auto-Complete to get the json
    [Export(typeof(IEntityProvider<ISimulation>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OptimizationSetDefinition : IEntityDefinition, IEntitySerializer, IEntityProvider<ISimulation>
    {
        /// <inheritdoc />
        public string Name => "OptimizationSet";

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            // Each name corresponds to a member of the anonymous object built by GetJson.
            // ObjectiveGoal and RunState are enums that GetJson turns into strings.
            return new List<string>
            {
                "Name", "Description", "ObjectiveGoal", "ObjectiveFunction", "ObjectiveFunctionErrorMessage",
                "VariablesErrorMessage", "ErrorMessage", "RunState", "VariablesError"
            };
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetIntProperties()
        {
            // Null, not an empty list, is returned when the entity has no properties of a kind;
            // the other null-returning getters below follow the same rule.
            return null;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetBoolProperties()
        {
            // IsParserError and IsStaleError are not stored on the set; GetJson derives them from
            // its ErrorState.
            return new List<string> { "HasObjectiveFunctionError", "IsParserError", "IsStaleError" };
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetArrayObjectProperties()
        {
            return null;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetObjectProperties()
        {
            return null;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetDoubleProperties()
        {
            return null;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetLongProperties()
        {
            return null;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetDictionaryProperties()
        {
            return null;
        }

        /// <inheritdoc />
        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.OptimizationSet;

        public object GetJson(ISimObject simObject)
        {
            // A direct cast, so passing any object that is not an IOptimizationSet throws
            // InvalidCastException.
            var oOptimizationS = (IOptimizationSet)simObject;

            // ObjectiveFunction becomes null when no objective function is set. IsParserError is
            // true when either the error state reports a parser error or the objective function
            // has an error, so an objective function error alone still marks the set as a parser
            // error.
            return new
            {
                ItemType = oOptimizationS.ItemTypeString,
                ObjectKey = oOptimizationS.HandleKey().Handle,
                oOptimizationS.Name,
                oOptimizationS.Description,
                ObjectiveGoal = oOptimizationS.ObjectiveGoal.ToString(),
                ObjectiveFunction = oOptimizationS.ObjectiveFunction?.CachedReferenceName,
                oOptimizationS.HasObjectiveFunctionError,
                oOptimizationS.ObjectiveFunctionErrorMessage,
                oOptimizationS.VariablesError,
                oOptimizationS.VariablesErrorMessage,
                oOptimizationS.ErrorMessage,
                RunState = Ixvoto.Utilities.EnumNames.ToDeclaredName(oOptimizationS.RunState),
                IsParserError = oOptimizationS.ErrorState.HasParserError || oOptimizationS.HasObjectiveFunctionError,
                IsStaleError = oOptimizationS.ErrorState.HasStaleError
            };
        }

        /// <inheritdoc />
        public GraphicalObjectDefinition GraphicalObjectDefinition => None;

        /// <inheritdoc />
        public EntityInfoCollection ProcessEntities(ISimulation objectContext, IFilterInfo context,
                                                           AttributesObjectFactoryBase attributesObjectFactory)
        {
            // Throws InvalidCastException if the simulation does not implement
            // ISimulationInternal.
            var optimizationSetManager = ((ISimulationInternal)objectContext).OptimizationSetManager;

            // First throws InvalidOperationException when no set has an ObjectId equal to the
            // filter's ObjectKey.
            var optimizationSet =
                optimizationSetManager.OptimizationSets.First(s => s.ObjectId == context.ObjectKey);

            return AddVariables(optimizationSet.OptimizationVariables, attributesObjectFactory, objectContext);
        }

        /// <summary>
        /// Produces one entry per variable in enumeration order; an empty sequence yields an empty
        /// collection.
        /// </summary>
        private static EntityInfoCollection AddVariables(
            IEnumerable<IOptimizationVariableData> variableDatas,
            AttributesObjectFactoryBase attributesObjectFactory, ISimulation simulation)
        {
            var currentEntities = new EntityInfoCollection();

            foreach (var variable in variableDatas)
            {
                var variableObject = variable;

                CreateCurrentEntities(attributesObjectFactory, variableObject, currentEntities, simulation);
            }

            return currentEntities;
        }

        private static void CreateCurrentEntities(AttributesObjectFactoryBase attributesObjectFactory,
                                                  IOptimizationVariableData variable, EntityInfoCollection currentEntities,
                                                  ISimulation simulation)
        {
            var attributes = attributesObjectFactory.GetAttributes(variable, simulation, null);
            // UniqueKey formats the ObjectId with the invariant culture, so the key text does not
            // depend on the server's regional settings.
            var entity = new EntityInfo
            {
                UniqueKey = variable.ObjectId.ToString(System.Globalization.CultureInfo.InvariantCulture),
                ValueCollection = attributes,
                Revision = variable.Revision
            };

            currentEntities.Add(entity);
        }

        /// <inheritdoc />
        public IBrowseMonitors ProvidingEntities => IBrowseMonitors.Optimization;

        /// <inheritdoc />
        public IEnumerable<ISimObject> GetEntities(ISimulation objectContext)
        {
            // Returns the manager's collection itself rather than a copy, using the same
            // ISimulationInternal cast as ProcessEntities.
            return ((ISimulationInternal)objectContext).OptimizationSetManager.OptimizationSets;
        }

        /// <inheritdoc />
        public IEnumerable<ISimObject> GetEntitiesForExcel(ISimulation objectContext)
        {
            // Optimization sets are never offered for Excel export.
            return Array.Empty<ISimObject>();
        }
    }
}
