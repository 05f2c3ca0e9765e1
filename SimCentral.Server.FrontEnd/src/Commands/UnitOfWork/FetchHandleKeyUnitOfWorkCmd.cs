/*
 * Answers a fetch for a handle key with a UnitOfWorkMsg. The message is seeded with the key's
 * namespace, top handle and handle, then filled by the library manager or the simulation manager,
 * depending on which namespace the key belongs to. Any clean items that manager collects are
 * attached at the end. A key in neither namespace raises DoesNotExecuteException.
 */
using System;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Managers;
using Ixvoto.Utilities;

namespace SimCentral.Server.FrontEnd.Commands.UnitOfWork
{
    public class FetchHandleKeyUnitOfWorkCmd : Command
    {
        private readonly HandleKey handleKey;
        private readonly ISimulationManager simulationManager;

        public FetchHandleKeyUnitOfWorkCmd(HandleKey key, SessionDetail sessionDetail, ISimulationManager simulationManager)
            : base(sessionDetail)
        {
            // Dispose runs before the exception leaves the constructor, because the caller never
            // receives the object and so cannot dispose it.
            try
            {
                if (key == null)
                {
                    throw new ArgumentException("Handle Key must not be null");
                }
            }
            catch (Exception)
            {
                Dispose();
                throw;
            }

            handleKey = key;
            this.simulationManager = simulationManager;
        }

        protected override void ExecuteTask(out IResponse response)
        {
            response = ExecuteOnHandle();
        }

        private IResponse ExecuteOnHandle()
        {
            var unitOfWorkMsg = new UnitOfWorkMsg
            {
                Namespace = handleKey.Namespace,
                TopObjectId = handleKey.TopHandle,
                ObjectId = handleKey.Handle
            };

            var cleanItems = new List<ItemMsg>();
            // The library namespace is checked first, so a key flagged as both is fetched from the
            // library.
            if (handleKey.InLibraryNamespace)
            {
                LibManager.FetchLibrary(handleKey, cleanItems, unitOfWorkMsg, SessionDetail.SessionId);
            }
            else if (handleKey.InSimulationNamespace)
            {
                simulationManager.FetchSimulation(handleKey, cleanItems, unitOfWorkMsg, SessionDetail.SessionId);
            }
            else
            {
                throw new DoesNotExecuteException($"Namespace is not found {handleKey.Namespace} {handleKey.TopHandle}");
            }

            // CleanItems is set only when something was collected; otherwise it keeps the
            // message's default.
            if (cleanItems.Count > 0)
            {
                unitOfWorkMsg.CleanItems = cleanItems.ToArray();
            }

            return unitOfWorkMsg;
        }

        public override void ReportMemoryStatus()
        {
            // Do nothing here
        }
    }
}
