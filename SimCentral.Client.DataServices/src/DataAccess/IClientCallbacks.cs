using System.IO;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataAccess
{
    using System.Threading.Tasks;

    /// <summary>
    /// Callback functions used by ISideClient
    /// </summary>
    public interface IClientCallbacks
    {
        /// <summary>
        /// Executed when the client connects to the server.
        /// </summary>
        void OnConnect();

        /// <summary>
        /// Executed when the client disconnects from the server.
        /// </summary>
        void OnDisconnect();

        /// <summary>
        /// Called when the list of slates has been received.
        /// </summary>
        /// <param name="msg">The message.</param>
        void OnListSlates(Messages.AvailableSlatesMsg msg);

        /// <summary>
        /// Executed on client after CloseSim call gets executed on server.
        /// </summary>
        /// <param name="closeResult">Close result (clean, ask, danger) send to the client.</param>
        ISimulation OnCloseSim(string closeResult);

        /// <summary>
        /// Executed on client after OpenSim call gets executed on server.
        /// </summary>
        /// <param name="msg">Message about sim opening process.</param>
        /// <param name="isNewSim">Whether the opened simulation is a new one.</param>
        void OnOpenSim(Messages.SimulationMsg msg, bool isNewSim);

        /// <summary>
        /// Executed on client after DeleteSim call gets executed on server.
        /// </summary>
        /// <param name="deleteResult">Result of deleting sim object on server.</param>
        void OnDeleteSim(string deleteResult);

        /// <summary>
        /// Executed on client after CopySim call gets executed on server
        /// </summary>
        /// <param name="msg">Simulation message.</param>
        /// <param name="oldName">Name of the copied simulation.</param>
        /// <param name="newName">New name for Sim object</param>
        void OnCopySim(Messages.SimulationMsg msg, string oldName, string newName);

        /// <summary>
        /// Executed on client after MovSim call executed on server
        /// </summary>
        /// <param name="oldName">The old simulation name.</param>
        /// <param name="newName">The new simulation name.</param>
        void OnMoveSim(string oldName, string newName);

        /// <summary>
        /// Executed when a library is deleted.
        /// </summary>
        void OnDeleteLibrary(string name);

        /// <summary>
        /// Executed when a library is exported.
        /// </summary>
        /// <param name="msg">Export library message.</param>
        /// <param name="exportPath">Path to where export should be created.</param>
        /// <param name="pendingTask">Task completed when the export finishes.</param>
        void OnExportLibrary(Messages.ExportLibraryMsg msg, string exportPath, TaskCompletionSource<bool> pendingTask);

        /// <summary>
        /// Executed when a library is exported.
        /// </summary>
        /// <param name="msg">Export library message.</param>
        /// <param name="pendingTask">Task completed with the exported stream.</param>
        void OnExportLibrary(Messages.ExportLibraryMsg msg, TaskCompletionSource<Stream> pendingTask);

        /// <summary>
        /// Executed when a simultion is exported.
        /// </summary>
        /// <param name="msg">Export msg.</param>
        /// <param name="exportPath">Path to where export should be created.</param>
        void OnExportSim(Messages.ExportSimulationMsg msg, string exportPath, bool deflateStream, TaskCompletionSource<ExportError> pendingTask);

        /// <summary>
        /// Executed after a import attempt on the server.
        /// </summary>
        /// <param name="msg">Msg</param>
        ISimulation OnImportSim(Messages.ImportSimulationMsg msg);

        void OnFetchUnitOfWork(Messages.UnitOfWorkMsg work);

        /// <summary>
        /// Executed after UnitOfWork changes made on the server.
        /// </summary>
        /// <param name="handle">Handle of the unit of work command.</param>
        void OnUpdateUnitOfWork(int handle);

        /// <summary>
        /// Executed after Undo/Redo changes made on the server.
        /// </summary>
        /// <param name="handle">Handle of the undo/redo command.</param>
        void OnUpdateUndoRedo(int handle);

        /// <summary>
        /// Handles each queued server unit-of-work message when the container pumps messages to the
        /// UI thread.
        /// </summary>
        void OnCallbackUnitOfWork(Messages.UnitOfWorkMsg work);

        /// <summary>
        /// Executed after VariableType list returned form server
        /// </summary>
        void OnListVariableTypes(Messages.AvailableVariableTypesMsg msg);

        /// <summary>
        /// Handler for Role Server msg
        /// </summary>
        void OnListRoles(Messages.AvailableRolesMsg msg);

        /// <summary>
        /// Receives the token that the server returns for a copy of a sim object.
        /// </summary>
        void OnCopySimObject(int token);

        /// <summary>
        /// Executed after load help is called.
        /// </summary>
        /// <param name="msg">Load help message.</param>
        void OnLoadHelp(Messages.LoadHelpMsg msg);

        /// <summary>
        /// Executed after save help is called.
        /// </summary>
        /// <param name="msg">Save help message.</param>
        void OnSaveHelp(Messages.SaveHelpMsg msg);

        /// <summary>
        /// Signal Model Loaded
        /// </summary>
        void SignalModelLoaded(IModel model);


        /// <summary>
        /// The export result, as a stream, is delivered by completing the given task source.
        /// </summary>
        void OnExportSimObject(Messages.ExportSimObjectMsg exportSimObjectMsg, TaskCompletionSource<Stream> tsc);

        /// <summary>
        /// Executed after ImportSimObject is called.
        /// </summary>
        /// <param name="importSimObjectMsg">ImportSimObject Msg.</param>
        void OnImportSimObject(Messages.ImportSimObjectMsg importSimObjectMsg, TaskCompletionSource<bool> tsc);
    }
}
