/*
 * Answers a fluid-reference query out of band. The method finds the simulation and the first dirty
 * item. It then starts a thread-pool task that builds a long-operation unit of work. That unit
 * holds one item whose IsFluidReferenced flag tells whether the named fluid type is used in the
 * simulation, and the task sends it to clients. The method itself returns Saved.No at once, so
 * nothing is saved and the reply arrives separately.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Saving;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Repository;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Interfaces;

using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Thermo.External.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.FluidReference
{
    /// <summary>
    /// Export metadata ties this runner to FluidReferenceData payloads.
    /// </summary>
    [ExportUOWPayloadRunner(typeof(FluidReferenceData))]
    public class FluidReferenceDataRunner : UOWPayloadRunner<FluidReferenceData>
    {
        #region Fields & Constants

        /// <summary>
        /// Same text as the provider's ItemType. It is used here both as the reply's item type and
        /// as its bool key.
        /// </summary>
        private const string IsFluidReferenced = "IsFluidReferenced";

        #endregion Fields & Constants

        #region Methods and Functions

        protected override Task<Saved> ProcessUnitOfWork(UnitOfWorkMsg work,
                                                         int sessionId,
                                                         ISimulationManager simulationManager,
                                                         FluidReferenceData payload,
                                                         bool canTrackUndoRedo = false)
        {
            // The lookup runs on the caller's thread, and the result is captured by the task.
            var simulation = simulationManager.FindSimulation(payload.SimulationName);

            var itemMessage = work.DirtyItems.FirstOrDefault();

            // The task is not awaited. Exceptions inside it, such as a bad operation id or an
            // unknown simulation, never reach the caller.
            Task.Run(() =>
            {
                // The id is parsed with the invariant culture, so "42" becomes 42 regardless of
                // server locale.
                var uow = AssembleChildItemMsgVisitor.CreateLongOperationUnitOfWorkMsg(
                    long.Parse(payload.LongOperationId, CultureInfo.InvariantCulture));

                itemMessage.Strings.TryGetValue("FluidType", out var fluidType);

                // Only the first library is searched. With no libraries the lookup yields null and
                // the flag is false. A found child that is not an IFluidType makes the cast throw.
                var fluidTypeObject = (IFluidType)simulation.Libraries.FirstOrDefault()?.GetChildByName(fluidType);

                uow.NewItems = new[]
                {
                    new ItemMsg
                    {
                        // The reply names the simulation by ObjectId and Name rather than the
                        // dirty item.
                        ObjectId = simulation.ObjectId,
                        Name = simulation.Name,
                        ItemType = IsFluidReferenced,
                        Bools = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase)
                        {
                            {IsFluidReferenced, fluidTypeObject != null && fluidTypeObject.IsFluidUsedInSimulation}
                        }
                    }
                };

                simulationManager.Communication.NotifyClients(this, uow);
            });

            // Returns before the task finishes, so callers never wait for the notification.
            return Task.FromResult(Saved.No);
        }

        #endregion Methods and Functions
    }
}
