/*
 * Turns unit-of-work messages for the Simulation.PrintServices item type into PrintData payloads.
 * Only dirty items produce data; new and removed items return null.
 */
using System;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.ComponentModel.Composition;

namespace SimCentral.Server.FrontEnd.Entities.Print.UOW
{
    [Export(typeof(IUOWProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PrintUOWProvider : IUOWProvider
    {
        public String ItemType
        {
            get { return "Simulation.PrintServices"; }
        }

        public IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
        {
            // Only the first dirty item is read, and its Name becomes the simulation name the
            // runner looks up.
            var itemMsg = work.DirtyItems[0];

            return new PrintData(itemMsg) {SimulationName = itemMsg.Name};
        }

        public IBaseSimulationData ParseNewItem(UnitOfWorkMsg work)
        {
            return null;
        }

        public IBaseSimulationData ParseRemovedItem(UnitOfWorkMsg work)
        {
            return null;
        }
    }
}
