using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Xml.Linq;
using Ixvoto.Utilities.Saving;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Entities.ObveRo.UOW
{
    /// <summary>
    /// Keeps the plant area the client sets with the simulation (saved with it; its clients' browse of the simulation's
    /// extension data follows the revision), or answers the variable types to the client's long operation, in the form
    /// of the server's Resources/VariableTypes (which the add-in's data source reads).
    /// </summary>
    [ExportUOWPayloadRunner(typeof(ObveRoData))]
    public class ObveRoDataRunner : UOWPayloadRunner<ObveRoData>
    {
        private const string VariableTypes = "VariableTypes";

        protected override Task<Saved> ProcessUnitOfWork(UnitOfWorkMsg work, int sessionId, ISimulationManager simulationManager, ObveRoData payload, bool canTrackUndoRedo = false)
        {
            var simulation = simulationManager.FindSimulation(payload.SimulationName);
            if (payload.PlantArea != null)
            {
                simulation.GetObveRoInfo().PlantArea = payload.PlantArea;
                return ((ISimulationInternal)simulation).Save(false);
            }

            if (payload.VariableTypes != null)
            {
                var types = DependencyContainer.ServiceProvider.GetService<IResourcesRepository>(DependencyContainer.ServiceProvider.Instance).LoadVariableTypes();
                var uow = AssembleChildItemMsgVisitor.CreateLongOperationUnitOfWorkMsg(long.Parse(payload.LongOperationId, CultureInfo.InvariantCulture));
                uow.NewItems = new[]
                {
                    new ItemMsg
                    {
                        ObjectId = simulation.ObjectId,
                        Name = simulation.Name,
                        ItemType = "Simulation.ObveRo",
                        Strings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                        {
                            { VariableTypes, new XDocument(new XElement(VariableTypes, types)).ToString() },
                        },
                    },
                };
                simulationManager.Communication.NotifyClients(this, uow);
            }

            return Task.FromResult(Saved.No);
        }
    }
}
