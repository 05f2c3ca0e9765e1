using System;
using System.Collections.Generic;
using System.Linq;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel.UowProcessor
{
    internal class SimulationUowProcessor : IUowProcessor
    {
        #region Private Fields

        /// <summary>
        /// Root Client data model.
        /// Used to retrieve service interface instances, with which to initiate UOWs.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        #endregion


        #region Construction

        public SimulationUowProcessor(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        #endregion


        #region IUowProcessor Members

        public void ProcessUnitOfWork(UnitOfWorkMsg work)
        {
            // The key is built before the empty check, so FirstName can be used in the name
            // fallback below.
            var primaryKey = new PrimaryKey(work.Namespace, work.NameKey);

            // An empty NameKey means the unit of work describes the whole simulation list rather
            // than one simulation.
            if (string.IsNullOrEmpty(work.NameKey))
            {
                //The client wants all structural information, rather than just a specific object's information
                ProcessUnitOfWorkOnSimulations(work);
                return;
            }

            ISimulation sim = null;

            // The first owner id is tried first. The name is only a fallback, because the id can
            // change after a Save As.
            if (work.OwnersId != null && work.OwnersId.Length > 0)
            {
                sim = clientDataModel.OpenSims
                    .FirstOrDefault(sim1 => sim1.ObjectId == work.OwnersId[0]);
            }

            // Determine Simulation primary key handling.
            if (sim == null)
            {
                // Find it by name (since the id may have been deprecated).
                sim = clientDataModel.OpenSims
                    .FirstOrDefault(sim1 => string.Equals(primaryKey.FirstName, sim1.Name, StringComparison.OrdinalIgnoreCase));

                // This code is intended to handle a fast in-place Save As, where the ObjectId of the
                // existing Simulation in the cache has been deprecated, but the existing UI on client is
                // still working with the (now obsolete) Id, because a new client session has not began.
                //
                // (Need to wait for structural information to update itself before attempting to access
                // the new Simulation with ID's from the client session.)
                if (sim != null && sim.ObjectId < 1 && work.TopObjectId > 0)
                {
                    // Assume an older Simulation in-memory, which has been saved-as (and thus deprecated).
                    sim.ObjectId = work.TopObjectId;
                }
            }

            // A unit of work for a simulation that is not open is dropped.
            if (sim != null)
            {
                // Must synchronously process the UOW in order for its object's creation to be completed
                // before we send off any other asynchronous Fetch or UOW for that same object.
                //
                // This is a patch, to synchronously process things before sending off possibly
                // related asynchronous service calls.  Which could later arrive out of order (and fail).
                sim.ProcessUnitOfWork(work);
            }
        }

        #endregion

        #region UOW processors

        private void ProcessUnitOfWorkOnSimulations(UnitOfWorkMsg work)
        {
            // Order matters: clean rebuilds the lists, then new items are inserted, then dirty
            // items are applied, and removals come last.
            if (work.CleanItems != null)
            {
                ProcessUnitOfWorkSimCleanItems(work.CleanItems);
            }

            if (work.NewItems != null && work.NewItems.Length > 0)
            {
                ProcessUnitOfWorkSimNewItems(work.NewItems);
            }

            if (work.DirtyItems != null && work.DirtyItems.Length > 0)
            {
                ProcessUnitOfWorkSimDirtyItems(work.DirtyItems);
            }

            if (work.RemovedItems != null && work.RemovedItems.Length > 0)
            {
                ProcessUnitOfWorkSimRemovedItems(work.RemovedItems);
            }
        }

        private void ProcessUnitOfWorkSimCleanItems(IEnumerable<ItemMsg> items)
        {
            // Clear out all existing Simulations from the collections.  They are once again gone.
            clientDataModel.AllSims.Clear();

            ProcessUnitOfWorkSimNewItems(items);

            // Remove closed Simulations, which are no longer in AllSims list.
            string[] closedList = clientDataModel.OpenSims.Select(s => s.Name).Except(clientDataModel.AllSims.Select(s => s.Name)).ToArray();
            // The matches are copied to a list first, so OpenSims is not changed while the query
            // is still reading it.
            var sims = closedList.Select(closedItem => clientDataModel.OpenSims.First(s => s.Name == closedItem)).ToList();
            foreach (var sim in sims)
            {
                clientDataModel.OpenSims.Remove(sim);
            }
        }

        private void ProcessUnitOfWorkSimNewItems(IEnumerable<ItemMsg> items)
        {
            foreach (var item in items)
            {
                if (item.ItemType == "Simulation")
                {
                    // The dirty message is applied before the insert, so Modified is set when the
                    // position is chosen.
                    var sim = new Simulation(item.Name, clientDataModel) {ObjectId = item.ObjectId};

                    sim.ProcessDirtyItemMsg(item);

                    // Insert it in the right sequential spot, to keep them ordered properly.
                    int i = 0;

                    // Keeps AllSims newest first. For Modified values 5, 3, 1, a new item with
                    // value 3 stops at index 1 and goes before the existing 3.
                    for (; i < clientDataModel.AllSims.Count; i++)
                    {
                        if (clientDataModel.AllSims[i].Modified > sim.Modified) continue;
                        // Have reached the appropriate position, for this Simulation to be inserted in the list.
                        break;
                    }

                    clientDataModel.AllSims.Insert(i, sim);
                }
            }
        }

        private void ProcessUnitOfWorkSimDirtyItems(IEnumerable<ItemMsg> items)
        {
            foreach (var item in items)
            {
                // A simulation can be in both OpenSims and AllSims as separate objects, so both
                // copies are updated.
                var openSim = clientDataModel.OpenSims.FirstOrDefault(s => s.Name == item.Name);
                openSim?.ProcessDirtyItemMsg(item);

                var sim = clientDataModel.AllSims.FirstOrDefault(s => s.Name == item.Name);
                sim?.ProcessDirtyItemMsg(item);
            }
        }

        private void ProcessUnitOfWorkSimRemovedItems(IEnumerable<ItemMsg> items)
        {
            foreach (var item in items)
            {
                var openSim = clientDataModel.OpenSims.FirstOrDefault(s => s.Name == item.Name);
                if (openSim != null)
                {
                    clientDataModel.OpenSims.Remove(openSim);

                    // Abort/discard any pending Fetch operations for any object that was a child (or equal) to this simulation.
                    clientDataModel.ClientDataAccess.RemovePendingFetchItems(t => t.IsMatchOrParent(openSim.PrimaryKeyInfo));
                }

                var sim = clientDataModel.AllSims.FirstOrDefault(s => s.Name == item.Name);
                if (sim != null)
                {
                    clientDataModel.AllSims.Remove(sim);
                }
            }
        }                

        #endregion
    }
}
