namespace SimCentral.Server.FrontEnd.Entities.CaseStudy
{
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading.Tasks;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Server.FrontEnd.Commands;
    using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
    using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Managers;
    using SimCentral.Server.Shared;
    using Entity = SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data.Entity;

    /// <summary>
    /// Class to handle request to do with <see cref="ICaseStudyManager" />
    /// </summary>
    [Export(typeof(IEntityActions))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CaseStudyEntityActions : IEntityActions
    {
        private readonly ISimulationManager simulationManager;

        [ImportingConstructor]
        public CaseStudyEntityActions(ISimulationManager simulationManager)
        {
            // A null simulation manager is rejected here, so every request method can use the
            // field without checking it.
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(simulationManager, nameof(simulationManager), string.Empty);

            this.simulationManager = simulationManager;
        }

        /// <summary>
        /// Gets the <see cref="SimObject.ItemTypes" /> of the <see cref="ICaseStudyManager" />
        /// </summary>
        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.CaseStudyData;

        /// <summary>
        /// Gets the related Source Id for the engineering tab
        /// </summary>
        public int RelatedSourceId => 8;

        /// <summary>
        /// Creates a new <see cref="ICaseStudy" />
        /// </summary>
        /// <param name="createEntityDataCollection">New created entity <see cref="Entity" /> provided</param>
        /// <returns>A boolean indicating if save has succeeded</returns>
        public Task<AnalyzeAndSolveResult> CreateEntity(CreateEntityDataCollection createEntityDataCollection)
        {
            // The cast needs ISimulationInternal to reach CaseStudyManager; a null lookup result
            // passes through the cast and is handled below.
            ISimulationInternal simulation = (ISimulationInternal)createEntityDataCollection
                .GetSimulation(simulationManager);

            if (simulation is not null)
            {
                // The new case study is added first and the simulation saved after, so the saved
                // state includes it.
                simulation.CaseStudyManager.Add();

                // Object ids are not renumbered on save, so ids already sent to clients stay
                // valid.
                return AnalyzeAndSolveResult.CompletedTask
                    .With(simulation.Save(false));
            }

            // With no simulation found, nothing changes and an already completed result is
            // returned.
            return AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Deletes an already existent <see cref="ICaseStudy" />
        /// </summary>
        /// <param name="deleteEntityDataCollection">
        /// Indicates the entity <see cref="Entity" /> id to delete
        /// </param>
        /// <returns>A boolean indicating if save has succeeded</returns>
        public Task<AnalyzeAndSolveResult> DeleteEntity(DeleteEntityDataCollection deleteEntityDataCollection)
        {
            ISimulationInternal simulation = (ISimulationInternal)deleteEntityDataCollection
                .GetSimulation(simulationManager);

            if (simulation is not null)
            {
                // The entity id in the request is the case study's object id.
                long caseStudyId = deleteEntityDataCollection.GetEntityId();
                simulation.CaseStudyManager.Delete(caseStudyId);

                return AnalyzeAndSolveResult.CompletedTask
                    .With(simulation.Save(false));
            }

            return AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Duplicates an already existent <see cref="ICaseStudy" />
        /// </summary>
        /// <param name="duplicateEntityDataCollection">
        /// Indicates the entity <see cref="Entity" /> id to duplicate
        /// </param>
        /// <returns>A boolean indicating if save has succeeded</returns>
        public Task<AnalyzeAndSolveResult> DuplicateEntity(DuplicateEntityDataCollection duplicateEntityDataCollection)
        {
            ISimulationInternal simulation = (ISimulationInternal)duplicateEntityDataCollection
                .GetSimulation(simulationManager);

            if (simulation is not null)
            {
                long caseStudyId = duplicateEntityDataCollection.GetEntityId();
                // First throws InvalidOperationException if the id names no case study in this
                // simulation.
                ICaseStudy originalCaseStudy = simulation.CaseStudyManager.CaseStudies
                    .First(s => s.ObjectId == caseStudyId);

                // The copy's name is worked out before copying, so the new case study cannot
                // collide with an existing name.
                string duplicateCaseStudyName = GetUniqueCopyCaseStudyName(originalCaseStudy.Name, simulation.CaseStudyManager.CaseStudies);
                // The copy is placed under the same owner as the original.
                originalCaseStudy.CopyItem(originalCaseStudy.Owner, duplicateCaseStudyName);

                // Add one to the case study manager's revision
                simulation.CaseStudyManager.Revision++;

                // Ids are kept as they are on save so ids known to clients stay valid.
                return AnalyzeAndSolveResult.CompletedTask
                    .With(simulation.Save(false));
            }

            return AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Checks if the data collection contains the highest priority property, and if so it returns true
        /// </summary>
        /// <param name="updatedEntity">The updated entity</param>
        /// <returns>The high priority state</returns>
        public bool IsHighPriorityProcessingRequested(Entity updatedEntity)
        {
            // Only a RunState property with the value StopRequested asks for high priority
            // handling; a missing property gives false.
            Property property = updatedEntity
                .Properties
                .FirstOrDefault(a => a.Name == "RunState");

            return property is not null && property.Value.GetString() == "StopRequested";
        }

        /// <summary>
        /// Changes <see cref="ICaseStudy" /> properties
        /// </summary>
        /// <param name="sessionId">Represents the session id from services side</param>
        /// <param name="updatedEntity">
        /// An <see cref="Entity" /> class containing the changed properties
        /// </param>
        /// <returns>A boolean indicating if save has succeeded</returns>
        public Task<AnalyzeAndSolveResult> UpdateEntity(int sessionId, Entity updatedEntity)
        {
            ISimulationInternal simulation = (ISimulationInternal)updatedEntity
                .GetSimulation(simulationManager);

            if (simulation is not null)
            {
                // The first property is expected to carry the case study id; an empty property
                // list throws here.
                long id = updatedEntity.Properties[0].Value.GetLong();

                simulation.CaseStudyManager.Update(id, updatedEntity.Properties);

                return AnalyzeAndSolveResult.CompletedTask
                    .With(simulation.Save(false));
            }

            return AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Gets a consistent name based on rule: Case Study Name + ' - Copy' + number in case such name already exists in the collection
        /// </summary>
        /// <param name="caseStudyName">Name of the original <see cref="ICaseStudy" /></param>
        /// <param name="caseStudies">List of current <see cref="ICaseStudy" /></param>
        /// <returns>A name based on the defined rule</returns>
        private string GetUniqueCopyCaseStudyName(string caseStudyName, System.Collections.ObjectModel.Collection<ICaseStudy> caseStudies)
        {
            // Builds "Name - Copy", then "Name - Copy1", "Name - Copy2" and so on until no name
            // matches, ignoring case. For example, with "A - Copy" already taken the result is "A
            // - Copy1".
            string uniqueName = caseStudyName + " - Copy";
            string originalName = uniqueName;
            int nameCounter = 0;

            while (caseStudies.Any(s => s.Name.Equals(originalName, System.StringComparison.OrdinalIgnoreCase)))
            {
                // Pre-increment makes the first suffix tried 1, not 0.
                originalName = uniqueName + ++nameCounter;
            }

            return originalName;
        }
    }
}
