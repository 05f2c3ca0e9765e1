namespace SimCentral.Server.FrontEnd.Entities.CaseStudy
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using Ixvoto.Utilities.IBrowse;
    using SimCentral.Server.FrontEnd.IBrowseImplementation;
    using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Definition file for the <see cref="CaseStudy" /> entity
    /// </summary>
    [Export(typeof(IEntityDefinition))]
    [Export("Simulation", typeof(IEntitySerializer))]
    [Export(typeof(IEntityProvider<ISimulation>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CaseStudyDefinition : GenericEntityDefinition<SimulationBuilding.Engineering.CaseStudy.CaseStudy>, IEntityProvider<ISimulation>
    {
        /// <summary>
        /// Gets a string that represents the SimCentral reference object path name
        /// </summary>
        public override string Name => "CaseStudy";

        /// <summary>
        /// Gets the <see cref="Shared.SimObject.ItemTypes" /> of the SimObject this
        /// definition is for
        /// </summary>
        public override SimObject.ItemTypes RelatedType =>
            SimObject.ItemTypes.CaseStudyData;

        /// <summary>
        /// Gets the <see cref="GraphicalObjectDefinition" /> related to this
        /// <see cref="IEntityDefinition" />
        /// </summary>
        public override GraphicalObjectDefinition GraphicalObjectDefinition =>
            SimCentral.Server.FrontEnd.Entities.GraphicalObjectDefinition.None;

        /// <summary>
        /// The case study as the client's case study reads it, its samples and plot data among it (the object itself would be
        /// written as its name).
        /// </summary>
        public override object GetJson(ISimObject simObject)
        {
            var caseStudy = (ICaseStudy)simObject;
            return new
            {
                ItemType = caseStudy.ItemTypeString,
                ObjectKey = caseStudy.ObjectId,
                caseStudy.Name,
                caseStudy.Description,
                RunState = Ixvoto.Utilities.EnumNames.ToDeclaredName(caseStudy.RunState),
                VariableParamsError = Ixvoto.Utilities.EnumNames.ToDeclaredName(caseStudy.VariableParamsError),
                caseStudy.VariableParamsErrorMessage,
                caseStudy.ErrorMessage,
                caseStudy.Snapshot,
                caseStudy.CaseSamplesJsonString,
                caseStudy.CaseStudyPlotDataJsonString,
                caseStudy.CaseSamplesRunPercentage,
                caseStudy.ChartTitle,
                caseStudy.AxisScalingMode,
                caseStudy.IsConfigurationChanged
            };
        }

        /// <summary>
        /// The properties an update of the case study compares, those GetJson writes (its run state among them, which
        /// has no setter); it writes no arrays.
        /// </summary>
        public override IReadOnlyCollection<string> GetStringAndEnumProperties() =>
            new[] { "Name", "Description", "RunState", "VariableParamsError", "VariableParamsErrorMessage", "ErrorMessage",
                    "Snapshot", "CaseSamplesJsonString", "CaseStudyPlotDataJsonString", "ChartTitle", "AxisScalingMode" };

        public override IReadOnlyCollection<string> GetArrayObjectProperties() => null;

        /// <summary>
        /// Gets the providing entities flag
        /// </summary>
        public IBrowseMonitors ProvidingEntities => IBrowseMonitors.CaseStudy;

        /// <summary>
        /// Gets the objects which this provider provides entities for
        /// </summary>
        /// <param name="objectContext">Simulation Object that provides entities</param>
        /// <returns>Enumerable list</returns>
        public IEnumerable<ISimObject> GetEntities(ISimulation objectContext)
        {
            // The cast requires the simulation to implement ISimulationInternal; any other
            // ISimulation throws InvalidCastException here.
            return ((ISimulationInternal)objectContext).CaseStudyManager.CaseStudies;
        }

        /// <summary>
        /// This process entities method streams the variable parameters
        /// of the case study selected by the client context
        /// </summary>
        /// <param name="objectContext">The simulation objectcontext to process entities from</param>
        /// <param name="context">The client context.</param>
        /// <param name="attributesObjectFactory">
        /// The streaming Object attributes.
        /// </param>
        /// <returns>
        /// Returns the entity info collection
        /// </returns>
        public EntityInfoCollection ProcessEntities(ISimulation objectContext, IFilterInfo context, AttributesObjectFactoryBase attributesObjectFactory)
        {
            // First throws InvalidOperationException when no case study matches the client's
            // object key, so the key must name an existing case study.
            ICaseStudy currentCaseStudy = ((ISimulationInternal)objectContext).CaseStudyManager.CaseStudies
                .First(s => s.ObjectId == context.ObjectKey);

            // Only the variable parameters of the selected case study are streamed, not the case
            // study itself.
            return AddVariableParameters(currentCaseStudy.VariableParameters, attributesObjectFactory, objectContext);
        }

        /// <summary>
        /// An empty parameter sequence yields an empty collection, which the caller returns as is.
        /// </summary>
        private static EntityInfoCollection AddVariableParameters(IEnumerable<ICaseStudyVariableParameterData> datasCollection, AttributesObjectFactoryBase attributesObjectFactory, ISimulation simulation)
        {
            var currentEntities = new EntityInfoCollection();
            foreach (ICaseStudyVariableParameterData data in datasCollection)
            {
                CreateCurrentEntities(attributesObjectFactory, simulation, currentEntities, data);
            }

            return currentEntities;
        }

        /// <summary>
        /// Adds one entity per variable parameter to the collection passed in, keyed by its object
        /// id.
        /// </summary>
        private static void CreateCurrentEntities(
            AttributesObjectFactoryBase attributesObjectFactory,
            ISimulation simulation,
            EntityInfoCollection currentEntities,
            ICaseStudyVariableParameterData data)
        {
            ValueCollection attributes = attributesObjectFactory.GetAttributes(data, simulation);

            // The invariant culture keeps the key text stable across server cultures, and the
            // revision lets clients detect changed parameters.
            var entityInfo = new EntityInfo
            {
                UniqueKey = data.ObjectId.ToString(CultureInfo.InvariantCulture),
                ValueCollection = attributes,
                Revision = data.Revision
            };

            currentEntities.Add(entityInfo);
        }

        /// <summary>
        /// Gets the entities of classes outside simulation category for Excel
        /// </summary>
        /// <param name="objectContext">The simulation object</param>
        /// <returns>Enumerable list</returns>
        public IEnumerable<ISimObject> GetEntitiesForExcel(ISimulation objectContext)
        {
            // Case studies are not exported to Excel, so this always returns an empty sequence.
            return Array.Empty<ISimObject>();
        }
    }
}
