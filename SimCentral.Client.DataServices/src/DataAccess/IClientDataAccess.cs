using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;
using DataModel = SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.DataServices.DataAccess
{
    using System.Threading.Tasks;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
    /// <summary>
    /// The delegate to handle the event when an error message has been received 
    /// from the backend/server side
    /// e.g. "Cyclic Dependency"
    /// </summary>
    /// <param name="key">the error message type key</param>
    /// <param name="message">the error message to display to users</param>
    public delegate void ErrorMessageReceivedEventHandler(string key, string message);

    /// <summary>
    /// Combines every server operation the client uses into one facade, together with connection
    /// state, timers, message queues and error reporting.
    /// </summary>
    [System.CLSCompliant(false)]
    public interface IClientDataAccess : INotifyPropertyChanged, IDisposable, ISimulationDataAccess, IRoleDataAccess, ILibraryDataAccess, IHelpDataAccess, IUnitOfWorkDataAccess, IEntityDataAccess, ILicenseDataAccess
    {        
        /// <summary>
        /// Pairs server replies for long operations with the tasks waiting on them.
        /// </summary>
        IUOWLongOperation UOWLongOperation { get; }

        /// <summary>
        /// Sends slate changes through this same access object's unit-of-work channel.
        /// </summary>
        ISlateDataAccess SlateDataAccess { get; }
        #region Properties

        /// <summary>
        /// Gets or sets time in milliseconds between each call to server performing a Tag Server update
        /// </summary>
        /// <value>
        /// The server polling time in milli sec.
        /// </value>
        int ServerPollingTimeInMilliSec { get; set; }

        /// <summary>
        /// A free-form options string. Its format is not defined here.
        /// </summary>
        string ScriptingApiOptions { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is UI less.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is UI less; otherwise, <c>false</c>.
        /// </value>
        bool IsUiLess { get; set; }

        /// <summary>
        /// The callbacks currently attached. AttachCallbacks replaces them.
        /// </summary>
        IClientCallbacks ClientCallbacks { get; }
        #endregion

        #region Methods

        void AttachCallbacks(IClientCallbacks newClientCallbacks);

        /// <summary>
        /// Returns whether a fetch for this key was still pending and has now been removed.
        /// </summary>
        bool RemovePendingFetchItem(DataModel.PrimaryKey primaryKey);

        /// <summary>
        /// The predicate receives the two long parts of each pending key. The call returns whether
        /// anything was removed.
        /// </summary>
        bool RemovePendingFetchItems(Func<long, long, bool> match);

        bool RemovePendingFetchItems(Predicate<DataModel.PrimaryKey> match);

        /// <summary>
        /// Number of server messages queued and not yet pumped to the UI.
        /// </summary>
        int MsgQueueLen { get; }

        int GetMsgQueueLenForSimulation(ISimulation sim);

        int ProcId { get; }

        #endregion

        IDataClientV2 IDataClient { get; }

        IBrowseHierarchiesProxyWrapper IBrowseClient { get; }

        string Version { get; }

        bool IsConnectedToServer { get; }

        #region Events
        /// <summary>
        /// The event to notify the observers whenever there is a new error message
        /// to be reported/shown on the UI
        /// </summary>
        event ErrorMessageReceivedEventHandler ErrorMessageReceived;
        #endregion
        #region Methods

        void OnPropertyChanged(string propertyName);

        /// <summary>
        /// Connect uses the built-in proxy, while ConnectClient uses the session given by the
        /// caller.
        /// </summary>
        void Connect();

        void ConnectClient(Sim.ISimSession client);

        void Disconnect();

        void RemoveFetchedItem(DataModel.PrimaryKey primaryKey);

        void ListVariableTypes();

        string ThermoVersion { get; }

        string LicenseExpiresIn { get; }

        /// <summary>
        /// Gets exceptions that happen in the timer tick.
        /// </summary>
        ICommunicationExceptionCollection TimerTickExceptions { get; }

        /// <summary>
        /// Gets called when the application is ready to start talking to
        /// the remote engine.  Once the UI has finished loading it will
        /// call this member to start all timers and initialize the remote
        /// engine.
        /// </summary>
        void OnApplicationLoad();

        /// <summary>
        /// Gets the session id that was used when the library was initialized.
        /// </summary>
        int SessionId { get; }

        /// <summary>
        /// A task that completes at the next timer tick, which lets callers wait for one processing
        /// cycle.
        /// </summary>
        Task GetNextTickTask();

        void ForceDisconnectState();

        /// <summary>
        /// Sends a raw request string to the server and returns the raw reply.
        /// </summary>
        Task<string> RequestDirectAccess(string request);
        Task<Stream> ExportSimObject(string ownerName, string ownerType, long objectId, string objectType, Dictionary<string, string> options);

        Task<bool> ImportSimObject(string ownerName, string ownerType, string objectType, long objectId, MemoryStream stream);
        #endregion
    }
}
