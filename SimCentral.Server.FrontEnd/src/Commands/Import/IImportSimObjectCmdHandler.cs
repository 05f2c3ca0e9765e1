namespace SimCentral.Server.FrontEnd.Commands.Import
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;

    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Managers;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using System.IO;

    using Ixvoto.Utilities;

    using SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems;
    using JetBrains.Annotations;

    /// <summary>
    /// Interface providing import service for a specified Simulation Object
    /// </summary>
    public interface IImportSimObjectCmdHandler
    {
        /// <summary>
        /// Gets the OwnerType
        /// </summary>
        [NotNull]
        string OwnerType { get; }

        /// <summary>
        /// Gets the ObjectType
        /// </summary>
        [NotNull]
        string ObjectType { get; }

        /// <summary>
        /// The GetImportResponse.
        /// </summary>
        /// <param name="simulationManager">
        /// The simulation manager.
        /// </param>
        /// <param name="ownerName">
        /// The owner name.
        /// </param>
        /// <param name="ownerType">
        /// The owner type.
        /// </param>
        /// <param name="objectType">
        /// The object type.
        /// </param>
        /// <param name="objectId">
        /// The object id.
        /// </param>
        /// <param name="stream">
        /// The stream containing the data to import.
        /// </param>
        /// <returns>
        /// The <see cref="IResponse"/>.
        /// </returns>
        IResponse GetImportResponse(ISimulationManager simulationManager, string ownerName, string ownerType, string objectType, long objectId, Stream stream);
    }

    /// <summary>
    /// Import Handler for Tag Collection SimObject
    /// </summary>
    [Export(typeof(IImportSimObjectCmdHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ImportTagCollectionCmdHandler : IImportSimObjectCmdHandler
    {
        /// <summary>
        /// Gets the OwnerType
        /// </summary>
        [NotNull]
        public string OwnerType => "Simulation";

        /// <summary>
        /// Gets the ObjectType
        /// </summary>
        [NotNull]
        public string ObjectType => "TagCollection";

        /// <summary>
        /// The GetImportResponse.
        /// </summary>
        /// <param name="simulationManager">
        /// The simulation manager.
        /// </param>
        /// <param name="ownerName">
        /// The owner name.
        /// </param>
        /// <param name="ownerType">
        /// The owner type.
        /// </param>
        /// <param name="objectType">
        /// The object type.
        /// </param>
        /// <param name="objectId">
        /// The object id.
        /// </param>
        /// <param name="stream">
        /// The stream containing the data to import.
        /// </param>
        /// <returns>
        /// The <see cref="IResponse"/>.
        /// </returns>
        public IResponse GetImportResponse(ISimulationManager simulationManager, string ownerName, string ownerType, string objectType, long objectId, Stream stream)
        {
            // A missing simulation is turned into an argument-range error so it is reported
            // through the same error path as a missing tag collection.
            ISimulation simulation = simulationManager.FindSimulation(ownerName);
            IResponse response;
            try
            {
                if (simulation == null)
                {
                    throw new ArgumentOutOfRangeException(nameof(ownerName), "Simulation not exists.");
                }

                response = ImportTagCollectionAndExtractResultMsg((ISimulationInternal)simulation, objectId, stream);
            }
            catch(ArgumentOutOfRangeException argOrEx)
            {
                response = new ImportSimObjectMsg() { CommandStatus = ImportSimObjectMsg.CmdStatus.NoStatus };
                // The simulation is null when it was not found, so nothing can be logged against
                // it and only an error message is returned.
                if (simulation != null)
                {
                    SimulationBuilding.Engineering.Logs.ExternalDataManagerLog.LogExternalDataManagerError(simulation, argOrEx.Message, true);
                }
            }
            catch(InvalidDataException invDataEx)
            {
                response = new ImportSimObjectMsg() { CommandStatus = ImportSimObjectMsg.CmdStatus.NoStatus };
                SimulationBuilding.Engineering.Logs.ExternalDataManagerLog.LogExternalDataManagerError(simulation, invDataEx.Message, true);
            }
            catch
            {
                throw;
            }

            return response;
        }

        /// <summary>
        /// Imports into the tag collection matching objectId and saves the simulation. The save
        /// task is not awaited.
        /// </summary>
        private static ImportSimObjectMsg ImportTagCollectionAndExtractResultMsg(ISimulationInternal simulation, long objectId, Stream stream)
        {
            // The cast from ISimulation to ISimulationInternal is explicit at the call site;
            // ExternalDataManager is reached through the internal interface.
            var tagColl = simulation.ExternalDataManager.TagCollections.FirstOrDefault(t => t.ObjectId == objectId);
            ImportSimObjectMsg results;
            if (tagColl != null)
            {
                tagColl.Import(stream);

                simulation.Save();

                results = new ImportSimObjectMsg() { CommandStatus = ImportSimObjectMsg.CmdStatus.Success };
            }
            else
            {
                // An unknown objectId is reported as an argument-range error, which the caller
                // turns into an Error response.
                throw new ArgumentOutOfRangeException(nameof(objectId), "TagCollection not exists.");
            }

            return results;
        }
    }
}
