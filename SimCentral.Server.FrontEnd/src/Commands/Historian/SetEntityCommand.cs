/*
 * Command that applies a collection of entity data updates through a SetEntityProcessor, which is
 * built at construction from the entity-action mapping, session ID, simulation manager and data.
 * ExecuteTask runs the processor under the lock shared with unit-of-work commands and queues the
 * resulting task instead of returning a response. On a general exception, the history text is
 * tagged with the processor's client ID.
 */
#region Using directives

using System.Collections.Generic;
using System.Globalization;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.FrontEnd.Commands.UnitOfWork;
using SimCentral.Server.FrontEnd.Entities;
using SimCentral.Server.FrontEnd.IConfigImplementation;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Managers;

#endregion

namespace SimCentral.Server.FrontEnd.Commands.Historian
{
    public class SetEntityCommand : Command
    {
        #region Fields & properties
        private readonly EntityDataCollection entityData;
        private readonly SetEntityProcessor iconfigProcessor;
        /// <summary>
        /// Set only by RewriteHistoryOnGeneralException.
        /// </summary>
        private string client;

        public EntityDataCollection EntityDataCollection => entityData;
        #endregion

        #region Constructors
        public SetEntityCommand(
                                        ISimulationManager simulationManager,
            IReadOnlyDictionary<int, IEntityActions> entityUpdateCommandMapping,
            EntityDataCollection entityData, 
                                        SessionDetail sessionDetail)
            : base(sessionDetail)
        {
            this.entityData = entityData;
            this.iconfigProcessor = new SetEntityProcessor(entityUpdateCommandMapping, sessionDetail.SessionId, simulationManager, entityData);
        }
        #endregion

        #region Overrides

        protected override void ExecuteTask(out IResponse response)
        {
            AssertUtilities.IsNotNull(this.entityData);

            // Holding UpdateUnitOfWorkCmd.CommandLock keeps this work from interleaving with other
            // code that takes the same lock. Only the synchronous part of Process and the queueing
            // of its task run inside the lock.
            lock (UpdateUnitOfWorkCmd.CommandLock)
            {
                var resultsTask = this.iconfigProcessor.Process();
                FfTaskItems.AnalyzeAndSolveResultTask.Add(resultsTask);
            }

            response = null;
        }
        #endregion

        protected override string RewriteHistoryOnGeneralException(string history)
        {
            this.client = System.Convert.ToString(this.iconfigProcessor.ClientID, CultureInfo.InvariantCulture);
            if (!string.IsNullOrWhiteSpace(this.client))
            {
                int indx = history.IndexOf(':');
                if (indx > 0)
                {
                    // The client ID and a plus sign are inserted right after the first colon:
                    // history "SetEntity:abc" with client 42 becomes "SetEntity:42+abc". A history
                    // with no colon, or one that starts with a colon, is left unchanged.
                    history = history.Insert(history.IndexOf(':') + 1, this.client + '+');
                }
            }

            return history;
        }
    }
}
