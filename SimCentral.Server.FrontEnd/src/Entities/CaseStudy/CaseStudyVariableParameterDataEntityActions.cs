namespace SimCentral.Server.FrontEnd.Entities.CaseStudy
{
    using System;
    using System.ComponentModel.Composition;
    using System.Threading.Tasks;
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Server.FrontEnd.Commands;
    using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
    using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
    using SimCentral.Server.SimulationBuilding.Engineering.CaseStudy;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Managers;
    using SimCentral.Server.Shared;
    using Entity = SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data.Entity;

    /// <summary>
    /// Class to handle request to do with <see cref="ICaseStudyManager" />
    /// </summary>
    [Export(typeof(IEntityActions))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CaseStudyVariableParameterDataEntityActions : IEntityActions
    {
        private readonly ISimulationManager simulationManager;

        [ImportingConstructor]
        public CaseStudyVariableParameterDataEntityActions(ISimulationManager simulationManager)
        {
            // A null simulation manager is rejected here, so later methods can use the field
            // without checking it.
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(simulationManager, nameof(simulationManager), string.Empty);

            this.simulationManager = simulationManager;
        }

        /// <summary>
        /// Gets the <see cref="SimObject.ItemTypes" /> of the <see cref="ICaseStudyManager" />
        /// </summary>
        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.CaseStudyVariableParameterData;

        /// <summary>
        /// Gets the related Source Id for the engineering tab
        /// </summary>
        public int RelatedSourceId => 9;

        /// <summary>
        /// Creates a new <see cref="CaseStudyVariableParameterData" />
        /// </summary>
        /// <param name="createEntityDataCollection">
        /// Parameter provided by the client to create a new variable parameter
        /// </param>
        /// <returns>A boolean indicating if save has succeeded</returns>
        public Task<AnalyzeAndSolveResult> CreateEntity(CreateEntityDataCollection createEntityDataCollection)
        {
            // A null simulation skips the change and returns an already completed result.
            ISimulationInternal simulation = (ISimulationInternal)createEntityDataCollection
                .GetSimulation(simulationManager);

            if (simulation is not null)
            {
                long caseStudyId = createEntityDataCollection.GetEntityId();

                // Ids of zero or below are treated as no case study, and nothing is added or
                // saved.
                if (caseStudyId > 0)
                {
                    // The child key names the parameter to add to the case study.
                    string parameterKey = createEntityDataCollection.GetChildEntityKey();

                    simulation.CaseStudyManager.AddCaseStudyVariableParameterData(caseStudyId, parameterKey);

                    // Ids are not renumbered on save, so ids known to clients stay valid.
                    return AnalyzeAndSolveResult.CompletedTask
                        .With(simulation.Save(false));
                }
            }

            return AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Deletes an already existent <see cref="CaseStudyVariableParameterData" />
        /// </summary>
        /// <param name="deleteEntityDataCollection">
        /// Parameter containing the <see cref="CaseStudyVariableParameterData" /> ObjectId
        /// </param>
        /// <returns>A boolean indicating if save has succeeded</returns>
        public Task<AnalyzeAndSolveResult> DeleteEntity(DeleteEntityDataCollection deleteEntityDataCollection)
        {
            ISimulationInternal simulation = (ISimulationInternal)deleteEntityDataCollection
                .GetSimulation(simulationManager);

            if (simulation is not null)
            {
                long caseStudyId = deleteEntityDataCollection.GetEntityId();

                // A non-positive case study id leaves the simulation untouched and unsaved.
                if (caseStudyId > 0)
                {
                    // The child entity id is the variable parameter's object id within that case
                    // study.
                    long variableParameterId = deleteEntityDataCollection.GetChildEntityId();

                    simulation.CaseStudyManager.DeleteCaseStudyVariableParameterData(caseStudyId, variableParameterId);

                    return AnalyzeAndSolveResult.CompletedTask
                        .With(simulation.Save(false));
                }
            }

            return AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Duplicating a <see cref="CaseStudyVariableParameterData" /> is not supported
        /// </summary>
        /// <param name="duplicateEntityDataCollection">
        /// Parameter containing the <see cref="CaseStudyVariableParameterData" /> ObjectId
        /// </param>
        /// <returns>Never returns</returns>
        /// <exception cref="NotSupportedException">Always thrown</exception>
        public Task<AnalyzeAndSolveResult> DuplicateEntity(DuplicateEntityDataCollection duplicateEntityDataCollection)
        {
            throw new NotSupportedException("CaseStudyVariableParameterDataEntityActions doesn't support DuplicateEntity method");
        }

        /// <summary>
        /// Changes <see cref="CaseStudyVariableParameterData" /> properties
        /// </summary>
        /// <param name="sessionId">Represents the session id from services side</param>
        /// <param name="updatedEntity">
        /// Entity class containing the Id of the <see cref="CaseStudyVariableParameterData" />
        /// with the properties to be changed
        /// </param>
        /// <returns>A boolean indicating if save has succeeded</returns>
        public Task<AnalyzeAndSolveResult> UpdateEntity(int sessionId, Entity updatedEntity)
        {
            ISimulationInternal simulation = (ISimulationInternal)updatedEntity
                .GetSimulation(simulationManager);

            if (simulation is null)
            {
                // Unlike the other requests, a missing simulation here is logged and reported as
                // an Ok result whose save is Ignored.
                LogUtilities.WriteInfo("Simulation not found to update VariableParameterData");

                return Task.FromResult(new AnalyzeAndSolveResult(Task.FromResult(Ixvoto.Utilities.Saving.Saved.Ignored), AnalyzeAndSolveStatus.Ok));
            }

            // The properties are expected to carry the case study id first and the parameter id
            // second; fewer than two properties throws.
            long caseStudyId = updatedEntity.Properties[0].Value.GetLong();
            long vpId = updatedEntity.Properties[1].Value.GetLong();

            simulation.CaseStudyManager.Update(caseStudyId, vpId, updatedEntity.Properties);

            return AnalyzeAndSolveResult.CompletedTask
                .With(simulation.Save(false));
        }

        /// <summary>
        /// Checks if the data collection contains the highest priority property, and if so it returns true
        /// </summary>
        /// <param name="updatedEntity">The updated entity</param>
        /// <returns>The high priority state</returns>
        public bool IsHighPriorityProcessingRequested(Entity updatedEntity)
        {
            // Updates to variable parameters never ask for high priority processing.
            return false;
        }
    }
}
