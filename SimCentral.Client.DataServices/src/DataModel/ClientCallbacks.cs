using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using NextGenServices.Proxy;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Env;


namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// Responsible for connecting Contexts with clientDataModel and 
    /// Helps in the process of retreiving the results from the UnitOfWork and Simulation Save and Close.
    /// </summary>
    [System.CLSCompliant(false)]
    public class ClientCallbacks : IClientCallbacks
    {
        /// <summary>
        /// Clients data model
        /// </summary>
        protected readonly IClientDataModel clientDataModel;

        /// <summary>
        /// The system environment
        /// </summary>
        protected Lazy<ISystemEnvironment> systemEnvironment;

        /// <summary>
        /// Initializes a new instance of ClientCallbacks class.
        /// </summary>
        /// <param name="clientDataModel">The client data model.</param>
        public ClientCallbacks(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
            systemEnvironment = new Lazy<ISystemEnvironment>(() => DependencyContainer.ServiceProvider.GetService<ISystemEnvironment>(DependencyContainer.ServiceProvider.Instance));
        }

        /// <summary>
        /// Initializes a new instance of ClientCallbacks class.
        /// </summary>
        /// <param name="clientDataModel">The client data model.</param>
        /// <param name="environment">Represents the System Environment</param>
        public ClientCallbacks(IClientDataModel clientDataModel, Lazy<ISystemEnvironment> environment)
        {
            this.clientDataModel = clientDataModel;
            systemEnvironment = environment;

        }

        /// <summary>
        /// Called when [export library].
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="exportPath">The export path.</param>
        /// <param name="pendingTask"></param>
        public void OnExportLibrary(Messages.ExportLibraryMsg msg, string exportPath, TaskCompletionSource<bool> pendingTask)
        {
            OnExportExtracted(msg, exportPath, msg.ExportStream, "Export Library status can't be null.", pendingTask);
        }

        /// <summary>
        /// Called when [export library].
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="pendingTask"></param>
        public void OnExportLibrary(Messages.ExportLibraryMsg msg, TaskCompletionSource<Stream> pendingTask)
        {
            OnExportExtracted(msg, pendingTask, msg.ExportStream, "Export Library status can't be null.");
        }

        /// <summary>
        /// Called when [export sim].
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="exportPath">The export path.</param>
        /// <param name="deflateStream">Whether to decompress or not</param>
        public void OnExportSim(Messages.ExportSimulationMsg msg, string exportPath, bool deflateStream, TaskCompletionSource<ExportError> action)
        {
            try
            {
                AssertUtilities.IsNotNull(msg, "Export Simulation status can't be null.");
                if (msg.CommandStatus == Messages.ExportSimulationMsg.CmdStatus.Success)
                {
                    if (!deflateStream)
                    {
                        WriteToFile(exportPath, msg.ExportStream);
                        action.SetResult(ExportError.None);
                    }
                    else
                    {
                        // The decompressed stream is disposed by the using block only after
                        // WriteToFile has fully copied it to disk.
                        using (DeflateStream decompressedStream = DeflateCompressionUtilities.Decompress(msg.ExportStream))
                        {
                            var tempFileSize = WriteToFile(exportPath, decompressedStream);

                            // The logged sizes pair the compressed message length with the written
                            // file size, e.g. 2 MB received against 9 MB on disk.
                            DiagnosticUtilities.LogCompressionDetailsEnd("Export", msg.GetType().Name, "Decompression", "Completed", msg.ExportStream.Length, tempFileSize);
                            action.SetResult(ExportError.None);
                        }
                    }
                }
                else
                {
                    // This branch runs for every non-success status; TooLarge completes the task
                    // with that error and any other status faults it.
                    LogUtilities.LogInfo("Export simulation unsuccessful as the message stream received from server is null.");
                    //Error returned from server
                    if (msg.CommandStatus == Messages.ExportSimulationMsg.CmdStatus.TooLarge)
                    {
                        action?.SetResult(ExportError.TooLarge);
                    }
                    else
                    {
                        action?.SetException(new InvalidOperationException("Export simulation failed with status " + msg.CommandStatus + "."));
                    }
                }
            }
            catch (InsufficientMemoryException insufficientMemoryException)
            {
                LogUtilities.LogInfo(insufficientMemoryException.StackTrace);
                LogUtilities.WriteLine(insufficientMemoryException.Message);
                action.SetException(insufficientMemoryException);
            }
            catch (OutOfMemoryException outOfMemoryException)
            {
                LogUtilities.LogInfo(outOfMemoryException.StackTrace);
                LogUtilities.WriteLine(outOfMemoryException.Message);
                action.SetException(outOfMemoryException);
            }
            catch (IOException ioException)
            {
                LogUtilities.LogInfo(ioException.StackTrace);
                LogUtilities.WriteLine(ioException.Message);
                action.SetException(ioException);
            }
            catch (Exception exception)
            {
                LogUtilities.LogInfo(exception.StackTrace);
                LogUtilities.WriteLine(exception.Message);
                action.SetException(exception);
            }
        }

        /// <summary>
        /// To retreive the exported JSON results
        /// </summary>
        /// <typeparam name="T">Type of the returned message from server</typeparam>
        /// <param name="msg">Msg returned from the server</param>
        /// <param name="exportPath">ExportPath of the file</param>
        /// <param name="memoryStream">Stream to be Exported</param>
        /// <param name="message">Error Message</param>
        /// <param name="action">Tasks completion Source on Export</param>
        private void OnExportExtracted<T>(T msg, string exportPath, MemoryStream memoryStream, string message, TaskCompletionSource<bool> action = null) 
            where T : class
        {
            Stream stream = null;
            try
            {
                AssertUtilities.IsNotNull(msg, message);
                AssertUtilities.IsNotNull(memoryStream, "Export data can't be null.");

                //Decompress and Copy file data to given location path
                stream = DeflateCompressionUtilities.Decompress(memoryStream);
                var tempFileSize = WriteToFile(exportPath, stream);

                DiagnosticUtilities.LogCompressionDetailsEnd("Export", msg.GetType().Name, "Decompression", "Completed", memoryStream.Length, tempFileSize);
                // The null-conditional means a caller may omit the completion source and only the
                // file write happens.
                action?.SetResult(true);
            }
            catch (Exception es)
            {
                // Every failure, including a null message or null stream rejected by the asserts
                // above, faults the task instead of propagating to the callback dispatcher.
                action.SetException(es);
            }
            finally
            {
                stream?.Dispose();
            }
        }

        /// <summary>
        /// To retreive the exported JSON results
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="msg">Msg returned from the server</param>
        /// <param name="action">Tasks completion Source on Export</param>
        /// <param name="memoryStream">Stream to be Exported</param>
        /// <param name="message">Error Message</param>
        private static void OnExportExtracted<T>(T msg, TaskCompletionSource<Stream> action, MemoryStream memoryStream, string message) where T : class
        {
            try
            {
                AssertUtilities.IsNotNull(msg, message);
                AssertUtilities.IsNotNull(memoryStream, "Export data can't be null.");

                // The stream is handed to the awaiting caller undecompressed-on-disk; the caller
                // receives it and is responsible for reading and disposing it.
                action.SetResult(DeflateCompressionUtilities.Decompress(memoryStream));
            }
            catch (Exception es)
            {
                action.SetException(es);
            }
        }

        /// <summary>
        /// Writes the file to temp location.
        /// </summary>
        /// <param name="exportStream">The export stream.</param>
        /// <param name="tempFilePath">The temp file path.</param>
        /// <param name="tempFileSize">The temp file size</param>
        /// <returns>Status string</returns>
        private string WriteFileToTempLocation(Stream exportStream, out string tempFilePath, out long tempFileSize)
        {
            // The temp file is named before the try, so a failure to obtain the name surfaces as
            // its own exception rather than being rewrapped below.
            tempFilePath = systemEnvironment.Value.GetTempFileName();
            try
            {
                using (var tempStream = systemEnvironment.Value.FileCreate(tempFilePath))
                {
                    exportStream.CopyTo(tempStream);

                    // The length is read inside the using block, before the stream is disposed,
                    // because the out size must be assigned on every return path.
                    long temSize = tempStream.Length;
                    tempFileSize = tempStream.Length;

                    // A zero-length copy is reported as a status string rather than an exception;
                    // WriteToFile then deletes the temp file and returns -1 without touching the
                    // export path.
                    if (temSize > 0)
                    {
                        return "Success";
                    }
                    else
                    {
                        return "file exported stream length cannot be read.";
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex, "Export: WriteFileToTempLocation threw error");
                // Every failure while creating or filling the temp file, including IO errors, is
                // rethrown as InsufficientMemoryException, so callers that catch that type see all
                // temp-write failures there.
                throw new InsufficientMemoryException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Writes to file.
        /// </summary>
        /// <param name="exportPath">The export path.</param>
        /// <param name="exportStream">Export stream to copy data to exportPath location</param>
        private long WriteToFile(string exportPath, Stream exportStream)
        {
            string status = WriteFileToTempLocation(exportStream, out string tempFilePath, out long tempFileSize);

            if (status.Equals("Success", StringComparison.Ordinal))
            {
                LogUtilities.LogInfo("Export: tempFilePath is {0}", tempFilePath);
                // The data is written to a temp file first and only then copied over the export
                // path with overwrite enabled, so an existing file at the export path is replaced
                // only after the full stream has been written out.
                try
                {
                    systemEnvironment.Value.FileCopy(tempFilePath, exportPath, true);
                }
                finally
                {
                    // The temp file is deleted whether or not the copy succeeds.
                    systemEnvironment.Value.FileDelete(tempFilePath);
                }
                return tempFileSize;
            }
            else
            {
                LogUtilities.LogError(status, "Export: failed with error.");
                if (systemEnvironment.Value.FileExists(tempFilePath))
                {
                    systemEnvironment.Value.FileDelete(tempFilePath);
                }

                // -1 marks an empty export; the size logged by the callers will be -1 in that
                // case, while the task is still completed as successful.
                return -1;
            }
        }

        /// <summary>
        /// Called when [import model].
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <returns>Imported simulation.</returns>
        public virtual ISimulation OnImportSim(Messages.ImportSimulationMsg msg)
        {
            if (msg == null)
            {
                LogUtilities.WriteLine("Simulation Import: Invalid Root Node");
                return null;
            }

            //Collection of missed libraries. Treat as special case and do not import model. Show user a message specifying missed libraries in a message box.
            if (!string.IsNullOrEmpty(msg.MissingLibraryNames))
            {
                HandleSimulationMissedLibraries(msg.Name, msg.MissingLibraryNames, true);
                return null;
            }

            var sim = new Simulation(msg.Name, msg.SimObjectId, clientDataModel);
            SetImportedSimulationProperties(msg, sim);

            return sim;
        }

        /// <summary>
        /// Sets the imported simulation properties.
        /// </summary>
        /// <param name="msg">The MSG</param>
        /// <param name="simM">The Simulation Object</param>
        private void SetImportedSimulationProperties(Messages.ImportSimulationMsg msg, Simulation simM)
        {
            // The simulation is added to OpenSims before its unit of work is fetched, so results
            // arriving for it can be matched against the open list.
            clientDataModel.OpenSims.Add(simM);
            simM.MainFlowsheet = new Flowsheet(simM, msg.FlowsheetName);

            clientDataModel.ClientDataAccess.FetchUnitOfWork(simM);

            simM.CurrentSimulationMode = msg.ImpSimMode.ToClient();
            simM.ChangeSlate(new PrimaryKey(msg.ImpSimCurrentSlate));
            simM.SolveSufficiencyMode = msg.SolveSufficiencyMode.ToClient();

            // A successful import clears any earlier missing-library record for the same name
            // (case-insensitive) and marks libraries as valid again.
            ClearSimulationMissedLibrary(simM.Name);
        }

        /// <summary>
        /// Called when [connect].
        /// </summary>
        public void OnConnect()
        {
            clientDataModel.ClientDataAccess.OnPropertyChanged("Proxy");
            clientDataModel.ClientDataAccess.OnPropertyChanged("Version");
            clientDataModel.ClientDataAccess.OnPropertyChanged("ProcId");
        }

        /// <summary>
        /// Called when [disconnect].
        /// </summary>
        public void OnDisconnect()
        {
            clientDataModel.ClientDataAccess.OnPropertyChanged("Proxy");
        }

        /// <summary>
        /// Called when [import model].
        /// Create Simulation model given the Simulation message and handle the special case when simulation has one or more missing libraries
        /// Simulation is not created and a UI notification is sent with the list of missing libraries
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public void OnOpenSim(Messages.SimulationMsg msg, bool isNewSim)
        {
            if (msg == null)
            {
                return;
            }

            //Collection of missed libraries. Treat as special case and do not open sim. Show user a message specifying missed libraries in a message box.
            if (!string.IsNullOrEmpty(msg.MissingLibraryNames))
            {
                HandleSimulationMissedLibraries(msg.Name, msg.MissingLibraryNames, false);
                return;
            }

            // The mode is set at construction so it is in place before the opening-context
            // extension and the slate change run.
            var sim = new Simulation(msg.Name, msg.ObjectId, clientDataModel) { CurrentSimulationMode = msg.Mode.ToClient() };

            Helpers.Helper.AddSimulationOpeningContextExtension(sim, isNewSim);

            SetSimulationProperties(msg, sim);

            LogUtilities.LogInfo("Open Simulation " + sim.Name);

            // The fetch is started last, after the simulation is in OpenSims and has its main
            // flowsheet.
            clientDataModel.ClientDataAccess.FetchUnitOfWork(sim);
        }

        /// <summary>
        /// set simulation properties
        /// </summary>
        /// <param name="msg">Simulation message msg value</param>
        /// <param name="simM">The SimM.</param>
        private void SetSimulationProperties(Messages.SimulationMsg msg, Simulation simM)
        {
            // Unlike import, the slate is changed before the simulation is added to OpenSims.
            simM.ChangeSlate(new PrimaryKey(msg.CurrentSlateName));
            clientDataModel.OpenSims.Add(simM);
            simM.MainFlowsheet = new Flowsheet(simM, msg.Fsmsg.Name);
            simM.SolveSufficiencyMode = msg.SolveSufficiencyMode.ToClient();

            ClearSimulationMissedLibrary(simM.Name);
        }

        private void ClearSimulationMissedLibrary(string simName)
        {
            clientDataModel.IsSimulationHasValidLibraries = true;

            var missedLibrary = clientDataModel.SimulationMissedLibrarys.FirstOrDefault(p => string.Equals(p.SimulationName, simName, StringComparison.OrdinalIgnoreCase));
            // When no record matches, FirstOrDefault yields null and the Remove call is made with
            // null.
            clientDataModel.SimulationMissedLibrarys.Remove(missedLibrary);
        }

        /// <summary>
        /// Tells the client available slates.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public void OnListSlates(Messages.AvailableSlatesMsg msg)
        {
            if (msg != null)
            {
                clientDataModel.SlatesList.Clear();
                UomSlate uomSlate = null;

                foreach (var slateInfo in msg.Slates)
                {
                    uomSlate = null;
                    // The lookup compares existing slate names with the incoming Name, which new
                    // slates take.
                    if (clientDataModel.SlatesList.FirstOrDefault(t => string.Equals(t.Name, slateInfo.Name, StringComparison.OrdinalIgnoreCase)) == null)
                    {
                        uomSlate = new UomSlate();
                        uomSlate.Name = slateInfo.Name;
                        uomSlate.Owner = "Repository";
                    }

                    // uomSlate is reset each iteration, so a slate already listed is not added
                    // again.
                    if (uomSlate != null && uomSlate.Name != null)
                    {
                        clientDataModel.SlatesList.Add(uomSlate);
                    }
                }
            }
        }

        /// <summary>
        /// Called when [close model].
        /// </summary>
        /// <param name="closeResult">The close result.</param>
        /// <returns>The closed simulation</returns>
        public virtual ISimulation OnCloseSim(string closeResult)
        {
            ISimulation closedSimulation = null;

            // Only a positive integer id is acted on; any other close result is just logged and
            // null is returned.
            if (long.TryParse(closeResult, NumberStyles.Integer, CultureInfo.InvariantCulture, out long simObjectId) && simObjectId > 0)
            {
                closedSimulation = GetSimulationFromOpenSims(simObjectId);
                if (closedSimulation != null)
                {
                    // The simulation is marked deleted and its data connection dropped before the
                    // panes and slates are removed from the client model.
                    closedSimulation.SetDeleted();

                    closedSimulation.ContainerMonitoring.DisconnectIBrowseIDataconnection(clientDataModel);
                    closedSimulation.OnSimulationDeleted();
                }

                //clean up SimM associated panes
                RemovePaneForTheSimulation(simObjectId);

                // Slate removal also takes the simulation out of OpenSims, so it must come after
                // every lookup above that needs it there.
                RemoveSlatesForOpenSimulation(simObjectId);
            }

            LogUtilities.LogInfo("Close Simulation " + closeResult);

            return closedSimulation;
        }

        /// <summary>
        /// Called when [delete model].
        /// </summary>
        /// <param name="deleteResult">The delete result.</param>
        public virtual void OnDeleteSim(string deleteResult)
        {
            // The raw result is kept as the name so that a non-numeric result still removes the
            // matching entry from AllSims below.
            string simName = deleteResult;

            // Old behavior, string deleteResult could hold the Name of a simulaton
            // current behavior, string deleteResult holds the ObjectId (Vector id of the simulation)
            // SimulationMsg now has ObjectId in it.
            if (long.TryParse(deleteResult, NumberStyles.Integer, CultureInfo.InvariantCulture, out long simObjectId) && simObjectId > 0)
            {
                var closedSimulation = GetSimulationFromOpenSims(simObjectId);
                if (closedSimulation != null)
                {
                    closedSimulation.SetDeleted();

                    // When the id resolves to an open simulation, its real name replaces the
                    // numeric string for the AllSims removal.
                    simName = closedSimulation.Name;
                    closedSimulation.ContainerMonitoring.DisconnectIBrowseIDataconnection(clientDataModel);
                    closedSimulation.OnSimulationDeleted();
                }

                //clean up SimM associated panes
                RemovePaneForTheSimulation(simObjectId);

                RemoveSlatesForOpenSimulation(simObjectId);
            }

            // This runs for every delete result, numeric or not; a numeric id with no open match
            // looks up AllSims by the digits themselves.
            RemoveSlatesForAllSimulations(simName);

            LogUtilities.LogInfo("Close Simulation " + deleteResult);
        }

        /// <summary>
        /// Clears the simulation manager filter view when the given simulation is still open.
        /// </summary>
        /// <param name="simObjectId">Simulation object Id.</param>
        private void RemovePaneForTheSimulation(long simObjectId)
        {
            // The filter view is only cleared when the closed id is still among the open
            // simulations.
            if (GetSimulationFromOpenSims(simObjectId) != null)
            {
                /// Clear FilterSimulationMatrix from UiSim Manager window irrespective of which simulation 
                /// is getting closed/Deleted when it is the last/only simulation Open.
                ClearSimManagerFilterWindowOnClosingLastSimulation();
            }
        }

        /// <summary>
        /// Gets the open simulation with the given simObjectId.
        /// </summary>
        /// <param name="simObjectId">The simulation Object Id.</param>
        /// <returns>The simulation that was found in the open sim list.</returns>
        private ISimulation GetSimulationFromOpenSims(long simObjectId)
        {
            return clientDataModel.OpenSims.FirstOrDefault(sim => sim.ObjectId == simObjectId);
        }

        /// <summary>
        /// Gets the simulation which is already opened.
        /// </summary>
        /// <param name="name">The sim name.</param>
        /// <returns>The simulation that was found.</returns>
        private ISimulation GetSimulationFromAllSims(string name)
        {
            return clientDataModel.AllSims.FirstOrDefault(sim => string.Equals(sim.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Removed slates for Open Simulation forcefully from Client Data Modal.
        /// </summary>
        /// <param name="simObjectId">Simulation Object Id.</param>
        private void RemoveSlatesForOpenSimulation(long simObjectId)
        {
            var closedSimulation = GetSimulationFromOpenSims(simObjectId);

            if (closedSimulation != null)
            {
                // The open slate is cleared when it belongs to the closed simulation, matching on
                // both name and owner ignoring case.
                if (clientDataModel.OpenUomSlate != null && closedSimulation.Slates.Any(s => string.Equals(s.Name, clientDataModel.OpenUomSlate.Name, StringComparison.OrdinalIgnoreCase) && string.Equals(s.Owner, clientDataModel.OpenUomSlate.Owner, StringComparison.OrdinalIgnoreCase)))
                {
                    clientDataModel.OpenUomSlate = null;
                }

                foreach (IUomSlate uomSlate in closedSimulation.Slates)
                {
                    clientDataModel.SlatesList.Remove(uomSlate);
                }

                //Remove it from the open sim list once simList removed from the datamodel
                if (clientDataModel.OpenSims.Count > 0)
                {
                    // Removal happens only after the slates of the simulation have been taken out
                    // of SlatesList.
                    clientDataModel.OpenSims.Remove(closedSimulation);
                }
            }
        }

        /// <summary>
        /// Removed slates for Open Simulation forcefully from Client Data Modal.
        /// </summary>
        /// <param name="name"> Simulation Name.</param>
        private void RemoveSlatesForAllSimulations(string name)
        {
            var closedSimulation = GetSimulationFromAllSims(name);

            if (closedSimulation != null)
            {
                foreach (IUomSlate uomSlate in closedSimulation.Slates)
                {
                    clientDataModel.SlatesList.Remove(uomSlate);
                }

                //Remove it from the all sim list once simList removed from the datamodel
                clientDataModel.AllSims.Remove(closedSimulation);
            }
        }

        private void ClearSimManagerFilterWindowOnClosingLastSimulation()
        {
            //Clear SimM Filter Matrix on UI window irrespective of which simulation is getting closed/Deleted when it is the last/only simulation
            if (clientDataModel.OpenSims.Count == 1 && clientDataModel.Preferences.ShowSimManagerFilterView)
            {
                //Close the Simulation Manager Filter Window
                clientDataModel.Preferences.ShowSimManagerFilterView = false;
            }
        }

        /// <summary>
        /// Called when [result].
        /// </summary>
        /// <param name="work">The work.</param>
        public virtual void OnFetchUnitOfWork(Messages.UnitOfWorkMsg work)
        {
            if (work == null)
            {
                return;
            }

            // Null item arrays are replaced with empty ones before anything else reads the
            // message.
            SetupEmptyItems(work);

            PrimaryKey workKey = new PrimaryKey(work.Namespace, work.NameKey);

            // When no pending fetch matches the namespace and name key, pending fetches are
            // matched by top object id and object id instead, and the outcome is only logged.
            if (!clientDataModel.ClientDataAccess.RemovePendingFetchItem(workKey))
            {
                var removedResult = clientDataModel.ClientDataAccess.RemovePendingFetchItems((top, objectId) => top == work.TopObjectId && objectId == work.ObjectId);
                LogUtilities.LogDebug("FetchUnitOfWork: No pending fetch item found for {0}, result when using id : {1}", workKey, removedResult);
            }

            if (LogUtilities.IsDebugEnabled)
            {
                LogHelper.LogDebug(work);
            }

            // Processing happens after the pending entry is removed, so the pending state no
            // longer lists this fetch when the model applies it.
            clientDataModel.ProcessUnitOfWork(work);
        }

        /// <summary>
        /// Called when [delete library].
        /// </summary>
        /// <param name="name">The name.</param>
        public void OnDeleteLibrary(string name)
        {
            // ToList takes a snapshot so libraries can be removed from the same collection while
            // iterating; every name match, ignoring case, is removed.
            foreach (var library in clientDataModel.LibraryManager.Libraries.Where(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                clientDataModel.LibraryManager.Libraries.Remove(library);

                // Pending fetches for the library and for anything under it are dropped so their
                // results are not applied after removal.
                clientDataModel.ClientDataAccess.RemovePendingFetchItems(t => t.IsMatchOrParent(library.PrimaryKeyInfo));
            }
        }

        /// <summary>
        /// Sent to UI by CommandContext to clear pending result.
        /// </summary>
        /// <param name="handle">The handle.</param>
        public virtual void OnUpdateUnitOfWork(int handle)
        {
            clientDataModel.ClearUnitOfWorkResults(handle);
        }

        /// <summary>
        /// Sent to UI by CommandContext to clear pending Undo result.
        /// </summary>
        /// <param name="handle">The handle.</param>
        public virtual void OnUpdateUndoRedo(int handle)
        {
            clientDataModel.ClearUnitOfWorkResults(handle);
        }

        /// <summary>
        /// Sent to UI by Model. Only 1 of these can be open at a time.
        /// </summary>
        /// <param name="work">The work.</param>
        public virtual void OnCallbackUnitOfWork(Messages.UnitOfWorkMsg work)
        {
            if (LogUtilities.IsDebugEnabled)
            {
                LogHelper.LogDebug(work);
            }

            // SetupEmptyItems is not called on this path, unlike OnFetchUnitOfWork.
            clientDataModel.ProcessUnitOfWork(work);

            ClearProcessedUnitOfWork(work);
        }

        /// <summary>
        /// Clears the details in UnitOfWork single instance after updating all the UI Dirty Items.
        /// </summary>
        /// <param name="work">The unit of work containing results of server callback message.</param>
        private static void ClearProcessedUnitOfWork(Messages.UnitOfWorkMsg work)
        {
            AssertUtilities.IsNotNull(work);
            // Dirty items are dropped only after the whole unit of work has been processed.
            work.DirtyItems = null;
        }

        /// <summary>
        /// Called when [copy sim].
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        public void OnCopySim(Messages.SimulationMsg msg, string oldName, string newName)
        {
            // The copy is added only when the source name exists in AllSims; the new entry is
            // created from the name alone, without the message.
            if (clientDataModel.AllSims.Any(l => string.Equals(l.Name, oldName, StringComparison.OrdinalIgnoreCase)) == true)
            {
                clientDataModel.AllSims.Add(new Simulation(newName, clientDataModel));
                LogUtilities.LogInfo("Copy Simulation " + newName);
            }
        }

        /// <summary>
        /// Called when [move sim].
        /// </summary>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        public void OnMoveSim(string oldName, string newName)
        {
            // ToList snapshots the matches before renaming; every entry matching the old name
            // ignoring case is renamed in both lists.
            foreach (var sim in clientDataModel.AllSims.Where(l => string.Equals(l.Name, oldName,
                StringComparison.OrdinalIgnoreCase)).ToList())
            {
                sim.Name = newName;
            }

            foreach (var sim in clientDataModel.OpenSims.Where(l => string.Equals(l.Name, oldName,
                StringComparison.OrdinalIgnoreCase)).ToList())
            {
                sim.Name = newName;
            }
        }

        /// <summary>
        /// Called when [available variable types].
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public void OnListVariableTypes(Messages.AvailableVariableTypesMsg msg)
        {
            if (msg == null)
            {
                return;
            }

            // The list is cleared and rebuilt, so a message replaces all variable types.
            clientDataModel.AllVariableTypes.Clear();
            foreach (var vFun in msg.VariableTypes)
            {
                VariableType variableType = new VariableType
                {
                    Category = vFun.Category,
                    DisplayName = vFun.DisplayName,
                    Default = vFun.Default,
                    DataType = vFun.DataType,
                    Description = vFun.Description,
                    Dimension = vFun.Dimension,
                    DisplayUnit = vFun.DisplayUnit,
                    Format = vFun.Format,
                    InternalUnit = vFun.InternalUnit,
                    Max = vFun.Max,
                    Min = vFun.Min,
                    SortName = vFun.SortName,
                    VarType = vFun.Type,
                    IsAdditionConstantScaling = vFun.IsAdditionConstantScaling,
                    AdditionConstantScalingType = vFun.AdditionConstantScalingType,
                    IsMultiplicationConstantScaling = vFun.IsMultiplicationConstantScaling,
                    MultiplicationConstantScalingType = vFun.MultiplicationConstantScalingType
                };

                foreach (var str in vFun.Units)
                {
                    // Each unit is "display" or "display,name"; with no comma the name equals the
                    // display, e.g. "kPa" gives both as kPa; text after a second comma is ignored.
                    var displayAndName = str.Split(',');
                    var displayName = displayAndName[0];
                    var name = displayAndName.Length > 1 ? displayAndName[1] : displayName;
                    variableType.Units.Add(displayName);
                    variableType.UomDisplayUnits.Add(
                        new UomDisplayUnit { DisplayName = displayName, Name = name });
                }

                GetVariableTypeConversionFactors(variableType, vFun);

                clientDataModel.AllVariableTypes.Add(variableType);
            }
        }

        /// <summary>
        /// Called when commmand context has a Load Help Message.
        /// </summary>
        /// <param name="msg"></param>
        public void OnLoadHelp(Messages.LoadHelpMsg msg)
        {
            OnHelpExtracted(msg);
        }

        /// <summary>
        /// Called when commmand context has a Save Help Message.
        /// </summary>
        /// <param name="msg"></param>
        public void OnSaveHelp(Messages.SaveHelpMsg msg)
        {
        }

        /// <summary>
        /// Signals when a new model has been loaded.
        /// </summary>
        /// <param name="model"></param>
        public virtual void SignalModelLoaded(IModel model)
        {
            return;
        }

        /// <summary>
        /// Called when [export SimObject].
        /// </summary>
        /// <param name="exportSimObjectMsg">The Export SimObject Message</param>
        /// <param name="tsc">The tasks result completion</param>
        public void OnExportSimObject(Messages.ExportSimObjectMsg exportSimObjectMsg, TaskCompletionSource<Stream> tsc)
        {
            OnExportExtracted(exportSimObjectMsg, tsc, exportSimObjectMsg.ExportStream, "Export SimObject status can't be null.");
        }

        /// <summary>
        /// Called when [import model].
        /// </summary>
        /// <param name="msg">The import simulation message</param>
        /// <param name="tsc">The tasks result completion</param>
        public void OnImportSimObject(Messages.ImportSimObjectMsg msg, TaskCompletionSource<bool> tsc)
        {
            if (msg == null)
            {
                LogUtilities.LogError("Import of SimObject is unsuccessful.");
            }
        }

        /// <summary>
        /// Get variable type conversion factor.
        /// </summary>
        /// <param name="variableType">Source variable type instance</param>
        /// <param name="variableTypeMsg">source variable type message</param>
        private static void GetVariableTypeConversionFactors(VariableType variableType, Messages.VariableTypeMsg variableTypeMsg)
        {
            // A null or empty factor array leaves the type's conversion factors unchanged.
            if (variableTypeMsg.ConversionFactors == null || variableTypeMsg.ConversionFactors.Count == 0)
            {
                return;
            }

            foreach (ConversionFactor conversionFactor in variableTypeMsg.ConversionFactors.Select(item => new ConversionFactor
            {
                Name = item.Name,
                AdditionConstant = item.AdditionConstant,
                MultiplicationConstant = item.MultiplicationConstant,
                MultiplicationScaling = item.MultiplicationScaling,
                Special = item.Special
            }))
            {
                variableType.ConversionFactors.Add(conversionFactor);
            }
        }

        /// <summary>
        /// Called when [available roles].
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public void OnListRoles(Messages.AvailableRolesMsg msg)
        {
            if (msg == null)
            {
                return;
            }
            clientDataModel.Roles.Clear();
            foreach (var roleInfo in msg.Roles)
            {
                var role = CreateRole(roleInfo);
                clientDataModel.Roles.Add(role);
            }
            // The selected role is applied only after the full role list is rebuilt, since it is
            // looked up in that list.
            SetSelectedRoleFromUserPreferences();
        }

        /// <summary>
        /// Creates a new IRole.
        /// </summary>
        /// <param name="roleInfo">The RoleMsg.</param>
        /// <returns>The role object.</returns>
        private static Role CreateRole(Messages.RoleMsg roleInfo)
        {
            return new Role(roleInfo.Name) { RoleType = roleInfo.RoleType, Process = roleInfo.Process, FluidFlow = roleInfo.FluidFlow, Dynamics = roleInfo.Dynamics, Favorites = roleInfo.Favorites, SimulationManagerFilter = roleInfo.SimulationManagerFilter, ModelLibraryFilter = roleInfo.ModelLibraryFilter, CanEditLibraryHelp = roleInfo.EditLibraryHelp, CanHideModel = roleInfo.HideModel, CanEditLibrary = roleInfo.EditLibrary };
        }

        /// <summary>
        /// Sets the selected role from user preferences.
        /// </summary>
        private void SetSelectedRoleFromUserPreferences()
        {
            // With no saved role name, the "Simulation Building" role is used; if the lookup fails
            // the selected role becomes null.
            Role selectedRole = string.IsNullOrEmpty(clientDataModel.Preferences.SelectedRoleName)
                ? GetRole("Simulation Building")
                : GetRole(clientDataModel.Preferences.SelectedRoleName);
            clientDataModel.SelectedRole = selectedRole;
        }

        /// <summary>
        /// Returns the role with given name.
        /// </summary>
        /// <param name="roleName">The role name.</param>
        /// <returns>The role, or null if not found</returns>
        private Role GetRole(string roleName)
        {
            // Roles with a null name would throw here, since Equals is called on the role name.
            return clientDataModel.Roles.FirstOrDefault(x => x.Name.Equals(roleName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Sets the NewItems/DirtyItems/RemovedItems to an empty list if given as null.
        /// </summary>
        /// <param name="work">The unit of work message.</param>
        public static void SetupEmptyItems(Messages.UnitOfWorkMsg work)
        {
            work.NewItems = work.NewItems ?? new Messages.ItemMsg[0];
            work.DirtyItems = work.DirtyItems ?? new Messages.ItemMsg[0];
            work.RemovedItems = work.RemovedItems ?? new Messages.ItemMsg[0];
        }

        /// <summary>
        /// CopySimObject callback, check if SimObject copy success, then set pasting state.
        /// </summary>
        /// <param name="token">The copy request token.</param>
        public void OnCopySimObject(int token)
        {
            // Only a positive token enables pasting; zero or a negative token leaves the current
            // state.
            if (token > 0)
            {
                clientDataModel.IsPasteEnable = true;
            }
        }

        /// <summary>
        /// handle Simulation's missed libraries list
        /// </summary>
        /// <param name="simName">The simulation name.</param>
        /// <param name="missingLibraryNames">The missing library names.</param>
        /// <param name="shouldDeleteSimulationOnCancel">The value indicates should the simulation deleted on cancel</param>
        private void HandleSimulationMissedLibraries(string simName, string missingLibraryNames, bool shouldDeleteSimulationOnCancel)
        {
            // The delta and queue-length notice are adjusted here because no simulation is created
            // for this message.
            ServerFactory.ClientDataModel.DataModelDelta--;
            ServerFactory.ClientDataAccess.OnPropertyChanged("MsgQueueLen");

            var simMissedLibraries = new SimulationMissedLibrary
            {
                SimulationName = simName,
                ShouldDeleteSimulationOnCancel = shouldDeleteSimulationOnCancel
            };

            clientDataModel.IsSimulationHasValidLibraries = false;

            // Library names arrive comma separated and are added as split, without trimming or
            // removing duplicates.
            simMissedLibraries.MissedLibraries.AddRange(missingLibraryNames.Split(','));

            clientDataModel.SimulationMissedLibrarys.Add(simMissedLibraries);
        }

        private void OnHelpExtracted(Messages.LoadHelpMsg msg)
        {
            if (msg != null)
            {
                GetHelpContainerObject(msg.LibraryName, msg.ModelName).LoadHelpObject(msg.Content);
            }
        }

        /// <summary>
        /// Gets the help container of the given library or of the given model in it.
        /// </summary>
        /// <param name="libraryName">The library name.</param>
        /// <param name="modelName">The model name.</param>
        /// <returns>The help container.</returns>
        private IHelpContainer GetHelpContainerObject(string libraryName, string modelName)
        {
            PrimaryKey primaryKey = new PrimaryKey(libraryName);

            // A key in the simulation namespace always takes the first library of the active
            // simulation; otherwise the library is looked up by name.
            ILibrary library = primaryKey.InSimulationNamespace
                ? clientDataModel.ActiveSimulation.Libraries[0]
                : clientDataModel.LibraryManager.FindLibrary(primaryKey.Name);

            if (!string.IsNullOrWhiteSpace(modelName))
            {
                // Model names are compared exactly; if none matches, or the model is not a help
                // container, null is returned and the help load fails with a null reference.
                return library.Models.FirstOrDefault(m => m.Name == modelName) as IHelpContainer;
            }

            return (IHelpContainer)library;
        }
    }

}
