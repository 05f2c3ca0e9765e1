/*
 * Collects items the client wants fetched from the sim session service, requests them, and polls
 * the server for their units of work on each RunStep. Add queues primary keys or sim objects.
 * RunStep runs only while the proxy is an opened channel: it sends the queued items in one
 * FetchUnitOfWorks call, stores the handles the server returns, then polls those handles in
 * parallel batches of ten. Delivered units of work go to the shared message container and failures
 * go to the exception collection. Items already sent stay in itemsToFetch, so they are not
 * requested again until a Remove overload takes them out.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Exceptions;
using SimCentral.Client.DataServices.Interfaces;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using FetchUnitOfWorkHandle = NextGenServices.Contract.ISimSessionService.FetchUnitOfWorkHandle;
using FetchUnitOfWorkRequest = NextGenServices.Contract.ISimSessionService.FetchUnitOfWorkRequest;

namespace SimCentral.Client.DataServices.DataAccess
{
    public class FetchUnitOfWorkContainer : IFetchUnitOfWorkContainer, IRunOneStep, IDisposable
    {
        /// <summary>
        /// Largest number of handles sent in one GetUnitOfWorkMsg call; each batch becomes one
        /// parallel iteration.
        /// </summary>
        private const int FetchUnitOfWorkBatchCount = 10;
        private readonly ICommunicationExceptionCollection exceptions;
        private readonly IUnitOfWorkMessageContainer messages;
        /// <summary>
        /// Handles returned by FetchUnitOfWorks that are still being polled; parallel poll workers
        /// change this list, so every access goes through handlesToFetchLock.
        /// </summary>
        private readonly List<int> handlesToFetch = new List<int>();
        private readonly object handlesToFetchLock = new object();
        /// <summary>
        /// Items already sent to the server. A false result from Add here is what stops a repeat
        /// request, and in this class only the Remove overloads take entries out.
        /// </summary>
        private readonly ConcurrentHashSet<ExtendedPrimaryKey> itemsToFetch = new ConcurrentHashSet<ExtendedPrimaryKey>();
        private readonly PendingFetchItemRequest requests = new PendingFetchItemRequest();
        private bool disposed;

        public FetchUnitOfWorkContainer(ICommunicationExceptionCollection exceptions, IUnitOfWorkMessageContainer messages)
        {
            this.exceptions = exceptions;
            this.messages = messages;
        }

        private ISimSessionServiceReferenceProxyObject Channel
        {
            get
            {
                // Any other proxy type, or a channel not in the Opened state, yields null, which
                // turns RunStep into a no-op for that call.
                if (Proxy is ISimSessionServiceReferenceProxyObject proxy && proxy.State == System.ServiceModel.CommunicationState.Opened)
                    return proxy;
                return null;
            }
        }

        public ISimSession Proxy { get; set; }

        public void Add(PrimaryKey primaryKey)
        {
            requests.Add(primaryKey);
            if (LogUtilities.DiagClientCmdLogging.IsDiagnosticFlagsOn)
                LogUtilities.DiagClientCmdLogging.LogInfo("DiagClientCmdLogging - requests key - Add: {0}{1}", primaryKey.FullName, requests.HasPendingItems);
        }

        public void Add(ISimObject simObject)
        {
            requests.Add(simObject);
            if (LogUtilities.DiagClientCmdLogging.IsDiagnosticFlagsOn)
                LogUtilities.DiagBenchmarkNoisy.LogInfo("DiagBenchmarkNoisy - requests SimObject - Add: {0}{1}", simObject.SimName, requests.HasPendingItems);
        }

        public bool Remove(PrimaryKey primaryKey)
        {
            // The probe carries only the primary key, while sim objects with server ids were
            // stored with their ids as well.
            bool removed = itemsToFetch.Remove(new ExtendedPrimaryKey { PrimaryKey = primaryKey });
            if (LogUtilities.DiagClientCmdLogging.IsDiagnosticFlagsOn)
                LogUtilities.DiagBenchmarkNoisy.LogInfo("DiagBenchmarkNoisy - itemsToFetch key - Remove: {0}{1}", primaryKey.FullName, itemsToFetch.Count);
            return removed;
        }

        public bool Remove(Predicate<PrimaryKey> match)
        {
            int removedCount = itemsToFetch.RemoveWhere(a => match(a.PrimaryKey));
            if (LogUtilities.DiagClientCmdLogging.IsDiagnosticFlagsOn)
                LogUtilities.DiagBenchmarkNoisy.LogInfo("DiagBenchmarkNoisy - itemsToFetch match - Remove: {0}", itemsToFetch.Count);
            return removedCount > 0;
        }

        public bool Remove(Func<long, long, bool> match)
        {
            // The predicate receives (TopObjectId, ObjectId); entries added by full name were
            // stored without ids.
            int removedCount = itemsToFetch.RemoveWhere(a => match(a.TopObjectId, a.ObjectId));
            if (LogUtilities.DiagClientCmdLogging.IsDiagnosticFlagsOn)
                LogUtilities.DiagBenchmarkNoisy.LogInfo("DiagBenchmarkNoisy - itemsToFetch match - Remove: {0}", itemsToFetch.Count);
            return removedCount > 0;
        }

        /// <summary>
        /// Sum of requests not yet sent, queued messages, outstanding handles and keys already
        /// requested. The lock covers only the handle list.
        /// </summary>
        public int PendingItemCount
        {
            get
            {
                // A delivered key is not removed from itemsToFetch here, so after its unit of work
                // is queued it is counted in both messages and itemsToFetch until a Remove call
                // drops it.
                lock (handlesToFetchLock)
                    return requests.SimObjects.Count + requests.PrimaryKeys.Count + messages.Count() + handlesToFetch.Count + itemsToFetch.Count;
            }
        }

        public void RunStep()
        {
            // New requests are sent before polling, so handles returned by this step's
            // FetchUnitOfWorks call are polled in the same step.
            if (Channel != null)
            {
                PendingFetchItemRequest pendingItems = requests.GetAllRequests();
                FetchPendingItemHandles(pendingItems);
                FetchMessagesOfHandles();
            }
        }

        private void FetchMessagesOfHandles()
        {
            // The handle list is split up front from a locked copy, so workers can call
            // RemoveFetchUnitOfWorkHandle while other batches are still running.
            Parallel.ForEach(SplitFetchUnitOfWorkHandles(), (batch, state, i) =>
            {
                Dictionary<int, UnitOfWorkWithStatusMessage> unitOfWorkMessages = null;
                try
                {
                    unitOfWorkMessages = Proxy.GetUnitOfWorkMsg(batch);
                }
                catch (System.ServiceModel.CommunicationException e)
                {
                    exceptions.Add(new ServiceCommunicationException(e));
                    // Break stops batches with a higher index from starting, while lower ones
                    // still finish; the failed batch keeps its handles, so they are polled again
                    // on a later RunStep.
                    state.Break();
                }
                if (LogUtilities.IsDebugEnabled)
                    LogUtilities.LogDebug("Received FetchUnitOfWork messages.");
                // Null only after a communication failure, in which case this batch processes
                // nothing.
                if (unitOfWorkMessages != null)
                {
                    foreach (KeyValuePair<int, UnitOfWorkWithStatusMessage> message in unitOfWorkMessages)
                        ProcessReceivedMessage(message);

                    LogUtilities.DiagBenchmarkNoisy.LogInfo("DiagBenchmarkNoisy - FetchMessagesOfHandles - unitOfWorkMessages: {0}", unitOfWorkMessages.Count);
                }
            });
        }

        private List<int[]> SplitFetchUnitOfWorkHandles()
        {
            List<int[]> splittedHandles = new List<int[]>();
            int[] handles = GetPendingHandles();

            // For 23 handles this gives batches of 10, 10 and 3 (at i = 20, 30 is not below 23, so
            // count is 3); with no handles the loop never runs and Parallel.ForEach has nothing to
            // do.
            for (int i = 0; i < handles.Length; i += FetchUnitOfWorkBatchCount)
            {
                int count = i + FetchUnitOfWorkBatchCount < handles.Length ? FetchUnitOfWorkBatchCount : handles.Length - i;
                int[] batch = new int[count];
                Array.Copy(handles, i, batch, 0, count);
                splittedHandles.Add(batch);
            }
            return splittedHandles;
        }

        private int[] GetPendingHandles()
        {
            int[] handles;
            // The copy is taken under the lock so that splitting works on a stable snapshot.
            lock (handlesToFetchLock)
                handles = handlesToFetch.ToArray();
            return handles;
        }

        private void AddFetchUnitOfWorkHandle(int[] handles)
        {
            lock (handlesToFetchLock)
                handlesToFetch.AddRange(handles);
        }

        private void RemoveFetchUnitOfWorkHandle(int handle)
        {
            // List.Remove drops only the first matching entry, so a handle stored twice needs two
            // removals.
            lock (handlesToFetchLock)
                handlesToFetch.Remove(handle);
        }

        /// <summary>
        /// Error results, and Success results without their unit of work, are left untouched here.
        /// Every other state drops its handle after it is handled.
        /// </summary>
        private void ProcessReceivedMessage(KeyValuePair<int, UnitOfWorkWithStatusMessage> message)
        {
            // The server hands the fetched unit of work over once, with its Success status.
            bool delivered = message.Value.CommandStatus.Status == StatusMsg.State.Success && message.Value.UnitOfWorkMessage != null;
            // A fetch the server has not finished (e.g. the library list while the libraries open)
            // stays pending: its unit of work comes with the Success status of a later poll.
            if (!delivered && message.Value.CommandStatus.Status is StatusMsg.State.Created or StatusMsg.State.Queued or StatusMsg.State.Working)
            {
                return;
            }

            // Execution reaches this point either for a delivered unit of work or for a status
            // other than Created, Queued, Working, Success and Error, such as CmdNotFound.
            if (delivered || (message.Value.CommandStatus.Status != StatusMsg.State.Success && message.Value.CommandStatus.Status != StatusMsg.State.Error))
            {
                if (delivered || message.Value.CommandStatus.Status == StatusMsg.State.Working)
                {
                    messages.Add(message.Value.UnitOfWorkMessage);
                    LogUtilities.DiagBenchmarkNoisy.LogInfo("DiagBenchmarkNoisy - UnitOfWorkMessage - Add");
                }
                else if (message.Value.CommandStatus.Status != StatusMsg.State.CmdNotFound)
                {
                    // ProcessCommandFailure asks the server for the handle again in order to
                    // obtain the fault details.
                    ProcessCommandFailure(message.Value.CommandStatus, message.Key);
                }
                else if (LogUtilities.IsDebugEnabled)
                    LogUtilities.LogDebug("Fetch UnitOfWork handle not found: {0}", message.Key);
                // The handle is dropped here so that delivered, failed and not-found handles are
                // not polled again.
                RemoveFetchUnitOfWorkHandle(message.Key);
            }
        }

        private void FetchPendingItemHandles(PendingFetchItemRequest pendingItems)
        {
            // With nothing queued, no FetchUnitOfWorks call is made at all.
            if (!pendingItems.HasPendingItems)
                return;

            if (LogUtilities.IsDebugEnabled)
                LogUtilities.LogDebug("FetchPendingItems()");

            List<string> pendingFetchFullNames = GetPendingFullNamesToFetch(pendingItems);
            // This call can append names to pendingFetchFullNames, so the Keys list in the request
            // includes sim objects that have no server ids.
            List<FetchUnitOfWorkHandle> pendingFetchHandles = GetPendingHandlesToFetch(pendingItems, pendingFetchFullNames);

            FetchUnitOfWorkRequest fetchRequest = new FetchUnitOfWorkRequest
            {
                Keys = pendingFetchFullNames,
                Handles = pendingFetchHandles
            };

            try
            {
                // The channel is read again here. If it is no longer open, or if the call throws,
                // the items recorded in itemsToFetch above stay recorded even though no handle
                // came back for them.
                if (Channel is ISimSession channel)
                {
                    int[] fetchHandles = channel.FetchUnitOfWorks(fetchRequest);
                    AddFetchUnitOfWorkHandle(fetchHandles);
                }
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                exceptions.Add(new ServiceCommunicationException(e));
            }
        }

        private List<string> GetPendingFullNamesToFetch(PendingFetchItemRequest pendingItems)
        {
            List<string> pendingFetchFullNames = new List<string>();
            foreach (PrimaryKey primaryKey in pendingItems.PrimaryKeys)
            {
                // Only keys that are not already in itemsToFetch are sent, so asking for the same
                // key twice yields one name in the request.
                if (itemsToFetch.Add(new ExtendedPrimaryKey { PrimaryKey = primaryKey }))
                {
                    pendingFetchFullNames.Add(primaryKey.FullName);
                    if (LogUtilities.DiagClientCmdLogging.IsDiagnosticFlagsOn)
                        LogUtilities.DiagClientCmdLogging.LogInfo("DiagClientCmdLogging - itemsToFetch FullNames - Add: {0}{1}", primaryKey.FullName, itemsToFetch.Count);
                }
            }

            return pendingFetchFullNames;
        }

        private List<FetchUnitOfWorkHandle> GetPendingHandlesToFetch(PendingFetchItemRequest pendingItems, List<string> pendingFetchFullNames)
        {
            List<FetchUnitOfWorkHandle> pendingFetchHandles = new List<FetchUnitOfWorkHandle>();

            foreach (ISimObject simObject in pendingItems.SimObjects)
            {
                // An object missing either server id is fetched by its full name instead of by
                // handle; for example, TopObjectId 5 with ObjectId 0 goes by name.
                if (simObject.TopObjectId < 1 || simObject.ObjectId < 1)
                {
                    PrimaryKey primaryKey = simObject.PrimaryKeyInfo;

                    if (itemsToFetch.Add(new ExtendedPrimaryKey
                    {
                        PrimaryKey = primaryKey
                    }))
                    {

                        pendingFetchFullNames.Add(primaryKey.FullName);
                        if (LogUtilities.DiagClientCmdLogging.IsDiagnosticFlagsOn)
                            LogUtilities.DiagClientCmdLogging.LogInfo("DiagClientCmdLogging - itemsToFetch SimObject - Add: {0}{1}", primaryKey.FullName, itemsToFetch.Count);
                    }
                }
                else if (itemsToFetch.Add(new ExtendedPrimaryKey { PrimaryKey = simObject.PrimaryKeyInfo, ObjectId = simObject.ObjectId, TopObjectId = simObject.TopObjectId }))
                {
                    FetchUnitOfWorkHandle unitOfWorkHandle = new FetchUnitOfWorkHandle
                    {
                        Space = simObject.PrimaryKeyInfo.Namespace,
                        TopObjectId = simObject.TopObjectId,
                        ObjectId = simObject.ObjectId
                    };

                    pendingFetchHandles.Add(unitOfWorkHandle);
                    LogUtilities.DiagBenchmarkNoisy.LogDebug("DiagBenchmarkNoisy - itemsToFetch3 - Add: {0}", itemsToFetch.Count);
                }
            }
            return pendingFetchHandles;
        }

        private void ProcessCommandFailure(StatusMsg msg, int handle)
        {
            try
            {
                // The fault details come from the FaultException this call raises. If it returns
                // normally, DoesNotExecuteException is thrown, which neither catch below handles,
                // so it leaves this method and surfaces from the parallel loop.
                Proxy.GetSimHandle(handle);
                throw new DoesNotExecuteException("msg.State = " + msg.Status + ", msg.History = " + msg.History);
            }
            catch (System.ServiceModel.FaultException<CommandFault> e)
            {
                // Rules-validation faults, and histories that pass the '+' check, are shown to the
                // user from the command history instead of being recorded as exceptions.
                if (e.Detail.Message.Contains("RulesValidationException") || StringUtilities.Contains(msg.History, '+'))
                    exceptions.PropagateErrorMessageToBalloon(msg.History);
                else if (e.Code.Name == "ApplicationState")
                    exceptions.Add(new ApplicationStateException(e.Message));
                else
                {
                    ServerCommandFaultException exception = new ServerCommandFaultException(e.Detail);
                    exceptions.Add(exception);
                }
            }
            catch (System.ServiceModel.FaultException<GroupCommandFault> e)
            {
                // A group fault adds one ServerCommandFaultException for each fault it carries.
                foreach (CommandFault fault in e.Detail.Faults)
                {
                    exceptions.Add(new ServerCommandFaultException(fault));
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Cleanup happens once and only on an explicit Dispose; Dispose(false) does nothing.
            if (!(disposed) && (disposing))
            {
                disposed = true;
                itemsToFetch.Dispose();
            }
        }
    }
}
