using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using SimCentral.Server.FrontEnd.Commands;
using SimCentral.Server.FrontEnd.Entities;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using JetBrains.Annotations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.IConfigImplementation
{
    /// <summary>
    /// Process SetEntityData and breaks it down into discrete SetEntity messages
    /// </summary>
    public class SetEntityProcessor
    {
        /// <summary>   Manager for simulation. </summary>
        private readonly ISimulationManager simulationManager;

        /// <summary>   The entity update command mapping. </summary>
        private readonly IReadOnlyDictionary<int, IEntityActions> entityUpdateCommandMapping;

        /// <summary>   Identifier for the session. </summary>
        private readonly int sessionId;

        /// <summary>   Information describing the entity. </summary>
        private readonly EntityDataCollection entityData;

        /// <summary>
        /// Constructor for SetEntitiyProcessor.
        /// </summary>
        /// <param name="entityUpdateCommandMapping"></param>
        /// <param name="sessionId"></param>
        /// <param name="simulationManager"></param>
        /// <param name="entityData"></param>
        public SetEntityProcessor(IReadOnlyDictionary<int, IEntityActions> entityUpdateCommandMapping, int sessionId, ISimulationManager simulationManager, EntityDataCollection entityData)
        {
            this.entityUpdateCommandMapping = entityUpdateCommandMapping;
            this.sessionId = sessionId;
            this.simulationManager = simulationManager;
            this.entityData = entityData;
        }

        /// <summary>
        /// Processes this object.
        /// </summary>
        /// <returns>
        /// A Task.
        /// </returns>
        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> Process()
        {
            var returnValue = AnalyzeAndSolveResult.CompletedTask;
            foreach (var data in entityData)
            {
                foreach (var entity in data.FieldEntityList.Entities)
                {
                    this.ExtractClientId(entity);
                    if (entity.Handle != null)
                    {
                        if (this.entityUpdateCommandMapping.ContainsKey(entity.Handle.SourceId))
                        {
                            returnValue = returnValue.With(this.entityUpdateCommandMapping[entity.Handle.SourceId].UpdateEntity(this.sessionId, entity));
                        }
                        else
                        {
                            switch (entity.Handle.SourceId)
                            {
                                case (ushort)EntitySources.Simulation:
                                    returnValue = returnValue.With(ProcessSimulation(entity));
                                    break;
                                case (ushort)EntitySources.History:
                                    returnValue = returnValue.With(ProcessHistory(entity));
                                    break;
                            }
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Processes the simulation
        /// </summary>
        /// <param name="updatedEntity"></param>
        /// <returns></returns>
        private Task<Saved> ProcessSimulation(Entity updatedEntity)
        {
            var simulation = updatedEntity.GetSimulation(simulationManager);

            if (simulation != null)
            {
                simulation.SimulationActivities().Cancel();
                return Task.FromResult(Saved.Success);
            }
            else
            {
                return Task.FromResult(Saved.NotSaved);
            }
            
        }

        /// <summary>
        /// Determines whether the request is solver interrupt. Simulation is the lowest priority.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this processor is solver interrupt request; otherwise, <c>false</c>.
        /// </returns>
        public bool IsSolverInterruptRequest()
        {
            var firstEntity = entityData.FirstOrDefault();
            if (firstEntity != null)
            {
                var entity = firstEntity.FieldEntityList.Entities.FirstOrDefault();
                if (entity != null && entity.Handle != null)
                {
                    return entity.Handle.SourceId == (ushort)EntitySources.Simulation;
                }
            }

            return false;
        }

        private Task<Saved> ProcessHistory(Entity updatedEntity)
        {
            var simulation = updatedEntity.GetSimulation(simulationManager);


            if (simulation != null)
            {
                var property = updatedEntity.Properties[0];

                var timeLong = property.Value.GetLong();
                simulation.SimulationDynamic.Update(timeLong, updatedEntity.Properties);
                return ((ISimulationInternal)simulation).Save(true);
            }

            return Task.FromResult(Saved.NotSaved);
        }

        private void ExtractClientId(Entity updatedEntity)
        {
            var clientIdProperty = updatedEntity.Properties.FirstOrDefault(p => p.Name == "ClientID");
            if (clientIdProperty != null && (clientIdProperty.Value.DataType == ValueDataType.Any || clientIdProperty.Value.DataType == ValueDataType.TypeString))
            {
                this.ClientID = clientIdProperty.Value.Item;
                
            }


        }
        /// <summary>   Gets the client identifier. </summary>
        ///
        /// <value> The client identifier. </value>
        public object ClientID { get; private set; }


        /// <summary>   Determines whether the request must be processed immediately instead of queued. </summary>
        /// <returns>   True if high priority processing is requested, false otherwise. </returns>
        public bool IsHighPriorityProcessingRequested()
        {
            if (IsSolverInterruptRequest()) return true;

            return entityData.First()
                .FieldEntityList.Entities.Any(
                    entity => entity.Handle != null && this.entityUpdateCommandMapping.TryGetValue(entity.Handle.SourceId, out var action) && action.IsHighPriorityProcessingRequested(entity));
        }
    }
}
