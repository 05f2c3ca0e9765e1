/*
 * Tracks commands sent to the simulation session server by handle and polls each one until it
 * finishes. A periodic caller invokes RunStep, which walks the pending commands within a time
 * budget and asks the server for each command's status, either through the proxy's GetCmdStatus or
 * through an attached IStatus. A finished command is removed at once. On success its callback is
 * queued and runs only when ProcessCompletedCommands drains that queue. On failure the shared
 * DataModelDelta counter is lowered, and the server fault raised by GetSimHandle becomes an
 * exception added to the communication exception collection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Ixvoto.Utilities.Logging;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Exceptions;
using static Ixvoto.Utilities.Logging.LogUtilities;
using CommandFaultException = NextGenServices.Contract.ISimSessionService.Messages.CommandFault;
using SimSessionProxy = NextGenServices.Proxy.ISimSessionService.SimSessionService.ISimSession;

namespace SimCentral.Client.DataServices.DataAccess
    {
    public class CommandCollection : ICommandCollection, IRunOneStep
        {
        // Nominal time allowed between RunSteps.
        private static readonly TimeSpan MaxAllowedRunTime = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Receives every fault produced while polling, either as an exception object or as a
        /// balloon message for rule validation failures.
        /// </summary>
        private readonly ICommunicationExceptionCollection exceptions;

        // key - command id
        private readonly ConcurrentDictionary<int, Tuple<Action<int>, IStatus>> commands = new ConcurrentDictionary<int, Tuple<Action<int>, IStatus>>();

        // Queue for completed commands to be processed on main thread.
        private readonly ConcurrentQueue<Tuple<int, Action<int>>> completedCommands = new ConcurrentQueue<Tuple<int, Action<int>>>();

        public CommandCollection( ICommunicationExceptionCollection exceptions )
            {
            this.exceptions = exceptions;
            }

        /// <summary>
        /// Polls pending commands in dictionary order, one server query each, and stops once 100 ms
        /// have passed. The clock is checked only after a command is polled, so a slow call can
        /// overrun the budget and at least one command is polled whenever any are pending. Removing
        /// finished commands inside the loop is allowed because ConcurrentDictionary enumeration
        /// tolerates concurrent changes.
        /// </summary>
        public void RunStep()
            {
            var starttime = DateTime.Now;

            foreach (var item in commands)
                {
                DoCommand( item.Key, item.Value );

                if (DateTime.Now > starttime + MaxAllowedRunTime)
                    {
                    break;
                    }
                }
            }

        /// <summary>
        /// Counts pending commands only; a command leaves this count as soon as it is seen
        /// finished, even while its callback still waits in the completed queue.
        /// </summary>
        public int Count
            {
            get
                {
                return commands.Count;
                }
            }

        public int CompletedCommandsCount
            {
            get
                {
                return completedCommands.Count;
                }
            }

        /// <summary>
        /// Registers a command polled through GetCmdStatus, marked by a null IStatus. TryAdd keeps
        /// the existing entry when the handle is already pending, though the start message is still
        /// logged.
        /// </summary>
        public void Add( int handle, System.Action<int> callback )
            {
            var tulip = new Tuple<Action<int>, IStatus>(callback, null);

            DiagClientCmdLogging.LogInfo( "DiagClientCmdLogging - Command started" );
            commands.TryAdd( handle, tulip );
            }

        /// <summary>
        /// A non-null Item2 in the tuple makes polling use that IStatus instead of GetCmdStatus.
        /// </summary>
        public void Add( int handle, Tuple<Action<int>, IStatus> tulip )
            {
            DiagClientCmdLogging.LogInfo( "DiagClientCmdLogging - Command started" );
            commands.TryAdd( handle, tulip );
            }

        /// <summary>
        /// Removing an unknown handle leaves the map unchanged, but the messages are still logged.
        /// </summary>
        public void Remove( int handle )
            {
            Tuple<Action<int>, IStatus> command;

            commands.TryRemove( handle, out command );
            DiagClientCmdLogging.LogInfo( "DiagClientCmdLogging - Command stopped" );

            if (LogUtilities.IsDebugEnabled)
                {
                LogUtilities.LogDebug("RemoveCommand({0})", handle);
                }

            DiagClientCmdLogging.LogInfo( "DiagClientCmdLogging - Command removed" );
            }

        /// <summary>
        /// Runs queued success callbacks, each with its handle, on whichever thread calls this
        /// method; items enqueued during the drain also run. An exception from a callback stops the
        /// drain and leaves the rest queued for the next call.
        /// </summary>
        public void ProcessCompletedCommands()
            {
            Tuple<int, Action<int>> command;

            while (completedCommands.TryDequeue(out command))
                {
                if (DiagClientCmdLogging.IsDiagnosticFlagsOn)
                    {
                    DiagClientCmdLogging.LogInfo("DiagClientCmdLogging - completedCommands dequeue: {0}/{1}", command.Item1, completedCommands.Count);
                    }

                command.Item2( command.Item1 );
                }
            }

        /// <summary>
        /// Read into a local at each poll; polling does nothing until this holds a
        /// SimSessionServiceReferenceProxyObject whose channel is Opened.
        /// </summary>
        public SimSessionProxy Proxy { get; set; }

        /// <summary>
        /// While the proxy is absent or not open, or the status is null or unfinished, the command
        /// stays pending and is retried on a later RunStep.
        /// </summary>
        private void DoCommandSimSession( int handle, System.Action<int> callback )
            {
            var proxy = Proxy;
            var proxyObject = proxy as NextGenServices.Proxy.ISimSessionService.SimSessionServiceReferenceProxyObject;

            if (proxyObject != null && proxyObject.State == CommunicationState.Opened)
                {
                var commandStatus = proxy.GetCmdStatus( handle );
                if (commandStatus != null && IsFinished( commandStatus.Status ))
                    {
                    // Removal comes first so that a finished command is never polled again,
                    // whichever branch follows.
                    Remove( handle );

                    DiagClientCmdLogging.LogInfo( "DiagClientCmdLogging - Command completed" );
                    if (commandStatus.Status == StatusMsg.State.Success)
                        {
                        // Call the callback on the UI thread.
                        completedCommands.Enqueue( new Tuple<int, Action<int>>( handle, callback ) );
                        if (DiagClientCmdLogging.IsDiagnosticFlagsOn)
                            {
                            DiagClientCmdLogging.LogInfo( "DiagClientCmdLogging - completedCommands enqueue: {0}/{1}", handle, completedCommands.Count );
                            }
                        }
                    else
                        {
                        // The counter is lowered only while positive, so this step never takes it
                        // below zero.
                        if (ServerFactory.ClientDataModel.DataModelDelta > 0)
                            {
                            ServerFactory.ClientDataModel.DataModelDelta--;
                            }

                        ProcessCommandFailure( proxy, handle, commandStatus.History );
                        }
                    }
                }
            }

        /// <summary>
        /// A command finishes only with a non-null result, a non-null summary and a finished state.
        /// Only completed counts as success, so partial and failed both go to failure handling.
        /// </summary>
        private void DoCommandSimSession( int handle, System.Action<int> callback, IStatus callbackiCofng )
            {
            var proxy = Proxy;
            var proxyObject = proxy as NextGenServices.Proxy.ISimSessionService.SimSessionServiceReferenceProxyObject;

            if (proxyObject != null && proxyObject.State == CommunicationState.Opened)
                {
                OperationSummary status = null;
                var compareOutput = callbackiCofng.GetStatus( out status );

                // Failure text is the textField of the first error message, or empty when there is
                // none.
                var firstLocalizeText = compareOutput?.errorMessagesField?.FirstOrDefault();

                if (compareOutput != null && status != null && IsFinished( status.stateField ))
                    {
                    Remove( handle );

                    if (status.stateField == OperationState.completed)
                        {
                        // Call the callback on the UI thread.
                        completedCommands.Enqueue( new Tuple<int, Action<int>>( handle, callback ) );
                        if (DiagClientCmdLogging.IsDiagnosticFlagsOn)
                            {
                            DiagClientCmdLogging.LogInfo( "DiagClientCmdLogging - completedCommands simsession: {0}/{1}", handle, completedCommands.Count );
                            }
                        }
                    else
                        {
                        if (ServerFactory.ClientDataModel.DataModelDelta > 0)
                            {
                            ServerFactory.ClientDataModel.DataModelDelta--;
                            }

                        ProcessCommandFailure( proxy, handle, (firstLocalizeText != null) ? firstLocalizeText.textField : "" );
                        }
                    }
                }
            }

        /// <summary>
        /// Chooses the polling path by whether the tuple carries an IStatus. A
        /// CommunicationException, which includes WCF faults, is logged and the command stays
        /// pending, so it is polled again on the next RunStep.
        /// </summary>
        private void DoCommand( int handle, Tuple<Action<int>, IStatus> callback )
            {
            try
                {
                if (callback.Item2 == null)
                    {
                    this.DoCommandSimSession( handle, callback.Item1 );
                    }
                else
                    {
                    this.DoCommandSimSession( handle, callback.Item1, callback.Item2 );
                    }
                }
            catch (CommunicationException ex)
                {
                LogUtilities.LogError(ex, "Can't send command to server.");
                }
            }

        /// <summary>
        /// Any state not listed, such as a command still running, keeps the command pending.
        /// </summary>
        private static bool IsFinished( StatusMsg.State messageState )
            {
            return messageState == StatusMsg.State.Success ||
                   messageState == StatusMsg.State.Error ||
                   messageState == StatusMsg.State.Aborted ||
                   messageState == StatusMsg.State.CmdNotFound;
            }

        /// <summary>
        /// Partial counts as finished, so a partly done operation stops being polled.
        /// </summary>
        private static bool IsFinished( OperationState messageState )
            {
            return messageState == OperationState.failed ||
                   messageState == OperationState.partial ||
                   messageState == OperationState.completed;
            }

        /// <summary>
        /// GetSimHandle is called only for the fault it throws, and its return value is unused. A
        /// single command fault goes to HandleCommandFault, and a group fault adds one
        /// ServerCommandFaultException per inner fault. If no fault is thrown, nothing is reported.
        /// </summary>
        private void ProcessCommandFailure( SimSessionProxy proxy, int handle, string history )
            {
            try
                {
                proxy.GetSimHandle( handle );
                }
            catch (FaultException<CommandFaultException> faultException)
                {
                this.HandleCommandFault(faultException, history);
                }
            catch (FaultException<GroupCommandFault> faultGroupException)
                {
                foreach (var fault in faultGroupException.Detail.Faults)
                    {
                    EnqueueFaultException( fault );
                    }
                }
            }

        /// <summary>
        /// The tests run in order and the first match wins. For example, a history of "a+b" goes to
        /// the balloon even when the reason is LicenseError. Any other fault is added as a
        /// ServerCommandFaultException.
        /// </summary>
        private void HandleCommandFault( FaultException<CommandFaultException> faultException, string history )
            {
            if (faultException.Detail.Message.Contains("RulesValidationException") || history.Contains('+'))
                {
                // Currently, the server does not pass data validationRules exception as 
                // a seperate fault.
                // Therefore, we must test for the existance of the substring.
                exceptions.PropagateErrorMessageToBalloon( history );
                }
            else if (faultException.Reason.ToString() == "ModelConversion")
                {
                exceptions.Add( new ModelConversionFaultException( faultException.Detail ) );
                }
            else if (faultException.Reason.ToString() == "LicenseError")
                {
                exceptions.Add( new LicenseErrorFaultException( faultException.Detail ) );
                }
            else
                {
                CommandFaultException fault = faultException.Detail;
                this.EnqueueFaultException(fault);
                ServerFactory.ClientDataModel.DataModelDelta--;
                }
            }

        private void EnqueueFaultException( CommandFaultException fault )
            {
            exceptions.Add( new ServerCommandFaultException( fault ) );
            }
        }
    }
