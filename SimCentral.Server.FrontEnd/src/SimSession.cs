namespace SimCentral.Server.FrontEnd
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.ComponentModel.Composition.Hosting;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using Ixvoto.Math;
    using Ixvoto.RuleEngine;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Tracked;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Special;
    using Ixvoto.Utilities.Tasks;
    using Ixvoto.Utilities.Utilities;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using NextGenServices.Contract.ISimSessionService;
    using NextGenServices.Contract.ISimSessionService.Messages;

    using SimCentral.Server.ApplicationServices.UserRole;
    using SimCentral.Server.FrontEnd.Commands;
    using SimCentral.Server.FrontEnd.Commands.CopyPaste;
    using SimCentral.Server.FrontEnd.Commands.Simulation;
    using SimCentral.Server.FrontEnd.Commands.Utilities;
    using SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers;
    using SimCentral.Server.FrontEnd.Entities;
    using SimCentral.Server.FrontEnd.Entities.ExternalSystems;
    using SimCentral.Server.FrontEnd.Entities.OptimizationSet;
    using SimCentral.Server.FrontEnd.Entities.Scenario;
    using SimCentral.Server.FrontEnd.Entities.ThermoDiagrams;
    using SimCentral.Server.FrontEnd.Licensing;
    using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
    using SimCentral.Server.IConfig.NuGet.ASB.Common.Collections;
    using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
    using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
    using SimCentral.Server.LibraryManagement;
    using SimCentral.Server.LibraryManagement.Engineering;
    using SimCentral.Server.LibraryManagement.Engineering.Connections;
    using SimCentral.Server.LibraryManagement.Engineering.Utilities;
    using SimCentral.Server.LibraryManagement.Managers;
    using SimCentral.Server.LibraryManagement.Repository;
    using SimCentral.Server.LibraryManagement.Shared.Uom;
    using SimCentral.Server.Repository.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding;
    using SimCentral.Server.SimulationBuilding.Engineering.Exceptions;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Factory;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Managers;
    using SimCentral.Server.SimulationBuilding.ThermoServer;

    using CalnoRa;

    /// <summary>
    /// A simulation session
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, Namespace = "http://vendor.example/NextGen-Sim/1.0.38.9/SimSession", Name = "SimSession", IgnoreExtensionDataObject = true)]
    public class SimSession : ISimSessionInternal, ISimSession, IDisposable
    {
        /// <summary>
        /// The direct access managers
        /// </summary>
        private static readonly Dictionary<string, SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers.IDirectAccessManager> DirectAccessManagers =
            new Dictionary<string, SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers.IDirectAccessManager>{
                { "ISimulationManager", new SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers.SimulationManager() }
                , { "ITagCollectionManager", new TagCollectionManager() }
                , { "IOptimizationSetManager", new OptimizationSetManager() }
                , { "IModelManager", new SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers.ModelManager() }
                , { "IFlowsheetManager", new FlowsheetManager() }
                , { "ILibraryManager", new LibraryManager() }
                , { "IScenarioManager", new ScenarioManager() }
                , { "IVariableManager", new VariableManager() }
                , { "IThermoDiagramManager", new ThermoDiagramManager() }
            ,{ "IParameterManager", new ParameterManager() }};

        /// <summary>
        /// Item Message Filter Object
        /// </summary>
        private static readonly ItemMsgFilter SingletonItemMsgFilter = new ItemMsgFilter();

        /// <summary>
        /// The simulations.
        /// </summary>
        static readonly IList<Tuple<ISimulationInternal, IList<int>>> simulations =
           new MonitoredCollection<Tuple<ISimulationInternal, IList<int>>>("SimulationCount");

        /// <summary>
        /// Used to track the next available session number for use
        /// </summary>
        static int nextSessionId = 100;

        static readonly SynchronizedCollection<TaskCompletionSource<bool>> SharedCommunicationGates =
            new SynchronizedCollection<TaskCompletionSource<bool>> { };

        /// <summary>
        /// The license check.
        /// </summary>
        private readonly ILicenseCheck licenseCheck;

        /// <summary>
        /// The entity actions
        /// </summary>
        private readonly IEnumerable<IEntityActions> entityActions;

        /// <summary>
        /// The InApiMode
        /// </summary>
        private bool inApiMode = false;

        /// <summary>
        /// The API options for scripting.
        /// </summary>
        private SimCentral.Scripting.Interface.ApiOptions scriptingApiOptions = null;

        /// <summary>
        /// The task starter.
        /// </summary>
        private readonly ITaskStarter taskStarter;

        /// <summary>
        /// The simulation manager.
        /// </summary>
        private readonly ISimulationManager simulationManager;

        /// <summary>
        /// Copied sim objects
        /// </summary>
        internal string CopiedSimObjects;

        /// <summary>
        /// The manage entities implementation
        /// </summary>
        private SimCentral.Server.FrontEnd.IConfigImplementation.ManageEntitiesImplementation manageEntitiesImplementation;

        /// <summary>
        /// The manage entities content implementation
        /// </summary>
        private SimCentral.Server.FrontEnd.IConfigImplementation.ManageEntitiyContentImplementation manageEntitiesContentImplementation;

        /// <summary>
        /// The json util implementation
        /// </summary>
        private readonly JsonUtil jsonUtil;

        /// <summary>
        /// Request Direct Access
        /// </summary>
        /// <param name="request">request</param>
        /// <returns>conent</returns>
        public async Task<string> RequestDirectAccess(string request)
        {
            string jResponse = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(request))
                {
                    throw new ArgumentException($"Invalid argument {nameof(request)} is null or empty");
                }

                var methodRequest = 
                    JsonConvert.DeserializeObject<SimCentral.Server.FrontEnd.DirectAccessImplementation.Request>(request);
                using (LogUtilities.DiagCommunication.Measure.Block(
                    methodRequest.InterfaceName,
                    nameof(this.RequestDirectAccess)))
                {
                    DirectAccessManagers.TryGetValue(methodRequest.InterfaceName, out var manager);
                    if (manager != null)
                    {
                        var response = await (manager?.ExecuteRequest(methodRequest, this)).ConfigureAwait(false);
                        if (response != null)
                        {
                            jResponse = JsonConvert.SerializeObject(response);
                        }
                    }
                }
            }
            catch (AggregateException originalEx)
            {
                LogUtilities.LogDebug(originalEx, "Aggregate Exception in Request Direct Access");
                throw new FaultException(originalEx.InnerException.Message);
            }
            catch (FaultException ex)
            {
                LogUtilities.LogDebug(ex, "Fault Exception in Request Direct Access");
                throw;
            }
            catch (Exception ex)
            {
                LogUtilities.LogDebug(ex, "Exception in Request Direct Access");
                throw new FaultException(ex.Message);
            }

            return jResponse;
        }

        /// <summary>
        /// The service contract's (synchronous on the wire) form: waits for the answer.
        /// </summary>
        string ISimSession.RequestDirectAccess(string request) => this.RequestDirectAccess(request).GetAwaiter().GetResult();

        /// <summary>
        /// <para>The number of simulation still in memory after a session is closed because there is
        /// still a reference to it by a client.</para>
        /// </summary>
        /// <returns><para>The number of closed simulations still in memory.</para></returns>
        public static int ClosedSimulationsStillInMemoryCount()
        {
            return SimManager.WeakSims.Count - OpenSimulationCount;
        }

        /// <summary>
        /// Gets the open simulation count.
        /// </summary>
        /// <value>The open simulation count.</value>
        public static int OpenSimulationCount => simulations.Count;

        /// <summary>
        /// Gets or sets a value indicating whether the ZaldeLin license server manager expects the client drop directory to
        /// exist for a "secure client" license.
        /// </summary>
        /// <value><c>true</c> if this instance is a dev build; otherwise, <c>false</c>.</value>
        public static bool IsDevBuild
        {
            get; set;
        }

        /// <summary>
        /// Gets the license info.
        /// </summary>
        /// <value>The license info.</value>
        public LicInfoShared LicInfoShared
        {
            get
            {
                return this.licenseCheck.LicInfoShared;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether  we are in the test harness mode
        /// </summary>
        public bool InApiMode
        {
            get
            {
                return this.inApiMode || this.simulationManager.IsTesting;
            }

            set
            {
                this.inApiMode = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether  running in ZaldeLin.Scripting.exe
        /// </summary>
        public bool IsScripting
        {
            get;
            set;
        }

        private string ScriptingClientAppName
        {
            get
            {
                if ((this.scriptingApiOptions != null) && !string.IsNullOrEmpty(this.scriptingApiOptions.ClientApp))
                {
                    return this.scriptingApiOptions.ClientApp;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the session identifier.
        /// </summary>
        /// <value>The session identifier.</value>
        public int SessionId { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimSession"/> class.
        /// </summary>
        public SimSession()
            : this(
                  /* taskStarter: */ ImmediateTaskStarter.Instance,
                  /* uoMmanager: */ ServiceProvider.GetService<IUomManager>(ServiceProvider.Instance),
                  /* environment: */ ServiceProvider.GetService<IRepositoryEnvironment>(ServiceProvider.Instance),
                  /* simulationRepository: */ ServiceProvider.GetService<ISimulationRepository>(ServiceProvider.Instance),
                  /* versionManager: */ ServiceProvider.GetService<IVersionManager>(ServiceProvider.Instance),
                  /* roleManager: */ ServiceProvider.GetService<IRoleManager>(ServiceProvider.Instance),
                  /* simulationManager: */ ServiceProvider.GetService<ISimulationManager>(ServiceProvider.Instance),
                  /* licenseCheck: */ ServiceProvider.GetService<ILicenseCheck>(ServiceProvider.Instance),
                  ServiceProvider.GetService<CompositionContainer>(ServiceProvider.Instance).GetExportedValues<IEntityActions>())
        {
        }

        private readonly HashSet<HandleKey> activeHandleUnitOfWorkListeners = new HashSet<HandleKey>();

        private readonly HashSet<PrimaryKey> activeNameUnitOfWorkListeners = new HashSet<PrimaryKey>();

        private readonly ConcurrentQueue<UnitOfWorkMsg> callbacks =
            new ConcurrentQueue<UnitOfWorkMsg>();

        private readonly ConcurrentDictionary<int, ICommand> commands =
            new ConcurrentDictionary<int, ICommand>();

        private readonly ConcurrentDictionary<Guid, int> commandsMapingWithiConfig =
            new ConcurrentDictionary<Guid, int>();

        private readonly ChannelDataManager numericChannelDataManager =
            new ChannelDataManager();

        private readonly ChannelDataManagerHandle numericChannelDataManagerHandle =
            new ChannelDataManagerHandle();

        /// <summary>
        /// Initializes a new instance of the <see cref="SimSession" /> class.
        /// </summary>
        /// <param name="taskStarter">The task starter.</param>
        /// <param name="uoMmanager">The application repository manager</param>
        /// <param name="environment">The repository environment information</param>
        /// <param name="simulationRepository">The simulation repository</param>
        /// <param name="versionManager">The version manager.</param>
        /// <param name="roleManager">The role manager.</param>
        /// <param name="simulationManager">The simulation manager.</param>
        /// <param name="licenseCheck">Our license interface</param>
        /// <param name="entityActions">The entity actions.</param>
        [GeneratedCodeAttribute("Exclude from Code Metrics Calculation - Method Class Coupling is 22.  Justification: Cannot simplify without removing read only field modifiers", "0.0.0.0")]
        public SimSession(ITaskStarter taskStarter, IUomManager uoMmanager, IRepositoryEnvironment environment, ISimulationRepository simulationRepository, IVersionManager versionManager, IRoleManager roleManager, ISimulationManager simulationManager, ILicenseCheck licenseCheck, IEnumerable<IEntityActions> entityActions)
        {
            this.simulationManager = simulationManager;
            SimSessionConstructPart1();
            this.taskStarter = taskStarter;
            SimSessionConstructPart2(roleManager);
            this.licenseCheck = licenseCheck;
            this.entityActions = entityActions;
            this.jsonUtil = new JsonUtil();
            SimSessionConstructPart3(uoMmanager, simulationRepository, versionManager);
        }

        private void SimSessionConstructPart3(IUomManager uoMmanager, ISimulationRepository simulationRepository, IVersionManager versionManager)
        {
            this.licenseCheck.LicSimSessionCache.SimSessionId = this.SessionId;
            this.simulationManager.RegisterSimSession(this.SessionId, this);

            SetupCommunication(this.simulationManager);
            SetupCommandCreator(uoMmanager, simulationRepository, versionManager);
            SetupCallbackHandle();
        }

        private void SimSessionConstructPart2(IRoleManager roleManager)
        {
            this.RoleManager = roleManager;
        }

        private void SimSessionConstructPart1()
        {
            this.SessionId = Interlocked.Increment(ref nextSessionId);
            LogUtilities.LogMilestone("//Conn SimSession - [{0}] Client session constructed", this.SessionId);
            this.simulationManager.SimSession = this;
        }

        /// <summary>
        /// Sets up the communication.
        /// </summary>
        /// <param name="simulationManager">The simulation manager.</param>
        private static void SetupCommunication(ISimulationManager simulationManager)
        {
            simulationManager.Communication = new Communication();
            InitializeModelCommunicationInterface(simulationManager);
            InitializeCommunicationForLibs(simulationManager.Communication);

            // And make one objecst to the library manager.
            LibManager.ServerManaers = simulationManager;
        }

        /// <summary>
        /// Sets up the command creator.
        /// </summary>
        /// <param name="uomManager">The unit of measure manager.</param>
        /// <param name="rep">The simulation repository.</param>
        /// <param name="versionManager">The version manager.</param>
        private void SetupCommandCreator(IUomManager uomManager, ISimulationRepository rep, IVersionManager versionManager)
        {
            this.CommandCreator = new CommandFactory(this.entityActions, uomManager, rep, versionManager, this.RoleManager, this.simulationManager);
        }

        /// <summary>
        /// Sets up the callback handle.
        /// </summary>
        private void SetupCallbackHandle()
        {
            LogUtilities.LogMilestone("//Conn [{0}] Starting client session...", this.SessionId);
            LogUtilities.LogInfo("entering SetupCallbackHandle()");
            CallbackChangeEvent += this.CallbackChangeHandler;
            UseNumericChannel = true;
            LogUtilities.LogInfo("leaving SetupCallbackHandle()");
        }

        /// <summary>
        /// Initializes the model interface on the client side.
        /// </summary>
        private static void InitializeModelCommunicationInterface(ISimulationManager simulationManager)
        {
            simulationManager.Simulations = simulations;
            SimObject.SessionService = simulationManager.Communication;
        }

        /// <summary>
        /// Initializes the communication for libs.
        /// </summary>
        private static void InitializeCommunicationForLibs(ICommunication communication)
        {
            ConnectionStateVariable.SessionService = communication;
            SimCentral.Server.LibraryManagement.Engineering.Models.ModelCompileMethods.SessionService = communication;
            SimCentral.Server.LibraryManagement.Engineering.Models.ModelConnectionMethods.SessionService = communication;
            SimCentral.Server.LibraryManagement.Engineering.Models.ModelEquationMethods.SessionService = communication;
            SimCentral.Server.LibraryManagement.Engineering.Models.ModelUpdateMethods.SessionService = communication;
            SimCentral.Server.LibraryManagement.Engineering.Models.ModelValidateMethods.SessionService = communication;
            LibraryFile.SessionService = communication;
            SimObject.SessionService = communication;
            LibManager.SessionService = communication;
            SimCentral.Server.LibraryManagement.Engineering.Visitors.CompileUpdatesVisitor.SessionService = communication;
            SimCentral.Server.LibraryManagement.Engineering.Variables.VariableLoadMethods.SessionService = communication;
        }

        /// <summary>
        /// <para>Serves as a hash function for a particular type.</para>
        /// </summary>
        /// <returns>
        /// <para>A hash code for the current <see cref="T:System.Object" />.</para>
        /// </returns>
        public override int GetHashCode()
        {
            return this.SessionId;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="SimSession"/> class.
        /// </summary>
        ~SimSession()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Gets or sets the command creator.
        /// </summary>
        /// <value>
        /// The command creator.
        /// </value>
        public ICommandFactory CommandCreator { get; set; }

        /// <summary>
        /// Gets the role manager.
        /// </summary>
        /// <value>
        /// The role manager.
        /// </value>
        public IRoleManager RoleManager { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether  [use numeric channel].
        /// </summary>
        /// <value><c>true</c> if [use numeric channel]; otherwise, <c>false</c>.</value>
        public bool UseNumericChannel { get; set; }

        /// <summary>
        /// Event used when updates are ready for the client.
        /// </summary>
        public event Action<ICommand> CommandCreated;

        private static event CallbackEventHandler CallbackChangeEvent;

        /// <summary>
        /// Finds the simulation.
        /// </summary>
        /// <param name="simName">Name of the sim.</param>
        /// <returns><para>The simulation.</para></returns>
        public static ISimulationInternal FindSimulation(string simName)
        {
            foreach (Tuple<ISimulationInternal, IList<int>> item in SimSession.simulations)
            {
                if (string.Equals(item.Item1.Name, simName, StringComparison.OrdinalIgnoreCase))
                {
                    return item.Item1;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the simulation.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <returns><para>The simulation.</para></returns>
        public static ISimulationInternal FindSimulation(long handle)
        {
            foreach (Tuple<ISimulationInternal, IList<int>> item in SimSession.simulations)
            {
                if (item.Item1.ObjectId == handle)
                {
                    return item.Item1;
                }
            }

            return null;
        }

        /// <summary>
        /// Simulations the recursive.
        /// </summary>
        /// <returns><para>The recursive simulations</para></returns>
        public static IEnumerable<ISimulationInternal> SimulationRecursive()
        {
            foreach (Tuple<ISimulationInternal, IList<int>> value in SimSession.simulations)
            {
                yield return value.Item1;
            }
        }

        /// <summary>
        /// Finds the library.
        /// </summary>
        /// <param name="libraryName">Name of the library.</param>
        /// <returns><para>The library.</para></returns>
        public static Library FindLibrary(string libraryName)
        {
            char[] breaks = { ':', '.' };
            string[] tokens = libraryName.Split(breaks);
            if (tokens[0] == "Sim")
            {
                ISimulationInternal s = FindSimulation(tokens[1]);
                if (s == null)
                {
                    return null;
                }

                return s.FetchLibrary(tokens[2]) as Library;
            }
            else
            {
                return LibManager.FetchLibrary(tokens[1]);
            }
        }

        /// <summary>
        /// Notifies the clients.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="work">The work.</param>
        public static void NotifyClients(object sender, UnitOfWorkMsg work)
        {
            CallbackChangeEvent?.Invoke(sender, work, null);
        }

        /// <summary>
        /// Notifies the client.
        /// </summary>
        /// <param name="sessionId">The session identifier.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="work">The work.</param>
        public static void NotifyClient(int sessionId, object sender, UnitOfWorkMsg work)
        {
            CallbackChangeEvent?.Invoke(sender, work, sessionId);
        }

        /// <summary>
        /// Sends the delta update.
        /// </summary>
        /// <param name="update">The update.</param>
        public static void SendDeltaUpdate(WorkInProgress update)
        {
            foreach (ISimObject root in update.Owners)
            {
                UnitOfWorkMsg partial = UnitOfWorkHelper.BuildUnitOfWorkMsgForDeltaUpdate(update, root);  // BUILD partial
                UnitOfWorkMsg filtered = SingletonItemMsgFilter.ProcessUnitOfWork(partial);                // Remove excess variable updates
                NotifyClients(root.TopObject, filtered);
            }
        }

        /// <summary>
        /// Sends the full update.
        /// </summary>
        /// <param name="work">The work.</param>
        public static void SendUpdate(WorkInProgress work)
        {
            foreach (ISimObject root in work.Owners)
            {
                UnitOfWorkMsg msg = SingletonItemMsgFilter.BuildUnitOfWorkMsgForUpdate(work, root);  // BUILD OTHER PART
                NotifyClients(root.TopObject, msg);
            }
        }

        /// <summary>
        /// <para>Checks whether to add the unit of work to the work queue.</para>
        /// </summary>
        /// <param name="useNumericChannel"><para>Whether the numeric channel is used.</para></param>
        /// <param name="work"><para>The unit of work.</para></param>
        /// <param name="sim"><para>The simulation.</para></param>
        public static bool ShouldAddToQueue(bool useNumericChannel, UnitOfWorkMsg work, ISimulation sim)
        {
            if (!useNumericChannel || (sim == null))
            {
                return true;
            }

            if (sim.IsSteadyStateOrPaused == false && work.ItemType != "Equation" && work.DirtyItems?.Any(item => item.ItemType == "Equation") != true)
            {
                if ((work.DirtyItems?.All(item => item.ItemType != "Variable") != true)
                    && work.CleanItems == null
                    && work.NewItems == null
                    && work.RemovedItems == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks for any new callbacks from the server.
        /// </summary>
        /// <returns>A new UnitOfWorkMsg, if available.</returns>
        public UnitOfWorkMsg CheckCallbackMsg()
        {
            bool dynamicFound = this.callbacks.TryDequeue(out UnitOfWorkMsg msg);

            if (msg == null)
            {
                if (UseNumericChannel)
                {
                    // Check message queues where values have different reset characteristics
                    lock (this.numericChannelDataManager)
                    {
                        msg = this.numericChannelDataManager.GetNextUnitOfWorkForClient();
                    }

                    if (msg == null)
                    {
                        lock (this.numericChannelDataManagerHandle)
                        {
                            msg = this.numericChannelDataManagerHandle.GetNextUnitOfWorkForClient();
                        }
                    }
                }
            }

            if ((msg != null) && LogUtilities.IsDebugEnabled)
            {
                string category = dynamicFound ? "Static" : "Dynamic";
                string nameOrId = msg.TopObjectId.ToString("X4", CultureInfo.InvariantCulture);
                string handleOrId = msg.ObjectId.ToString("X4", CultureInfo.InvariantCulture);
                LogUtilities.DiagDumpStatistics.LogDebug(StringUtilities.FormatWith("CheckCallbackMsg() {0}: {1}[{2},{3}] {4}", category, msg.Namespace, nameOrId, handleOrId, msg.NameKey));
            }

            return msg;
        }

        /// <summary>
        /// Clears the unit of work results.
        /// </summary>
        /// <param name="cmdHandle">The command handle.</param>
        public void ClearUnitOfWorkResults(int cmdHandle)
        {
            ClearCommandHandle(cmdHandle);
        }

        /// <summary>
        /// Closes the simulation.
        /// </summary>
        /// <param name="simulation">The simulation message.</param>
        /// <returns>A handle for getting the current status.</returns>
        public int CloseSim(SimulationMsg simulation)
        {
            if (simulation == null)
            {
                throw new ArgumentNullException(nameof(simulation), "The message to CloseSim() was null.");
            }

            LogUtilities.LogInfo("Close Simulation");
            this.RemoveListeners(simulation.ObjectId);
            if (UseNumericChannel)
            {
                lock (this.numericChannelDataManager)
                {
                    this.numericChannelDataManager.RemoveSimulation(simulation.Name, simulation.ObjectId);
                }

                lock (this.numericChannelDataManagerHandle)
                {
                    this.numericChannelDataManagerHandle.RemoveSimulation(simulation.Name, simulation.ObjectId);
                }
            }

            return AddCommand(CommandCreator.Create(SimSessionCommand.CloseSimulation, GetSessionDetail(), simulation));
        }

        /// <summary>
        /// Removes the listeners.
        /// </summary>
        /// <param name="simObjectId">The simulation object identifier.</param>
        private void RemoveListeners(long simObjectId)
        {
            ISimulation sim = this.simulationManager.FindSimulation(simObjectId);
            if (sim == null)
            {
                return;
            }

            lock (this.activeNameUnitOfWorkListeners)
            {
                var oldKey = new PrimaryKey(NamespaceKey.KeyNamespace.Simulation, new string[] { sim.Name });
                this.activeNameUnitOfWorkListeners.Remove(oldKey);

                foreach (PrimaryKey childKey
                            in this.activeNameUnitOfWorkListeners.Where(key => key.IsParent(oldKey)).ToArray())
                {
                    var result = this.activeNameUnitOfWorkListeners.Remove(childKey);
                }
            }

            lock (this.activeHandleUnitOfWorkListeners)
            {
                var oldKey = new HandleKey(NamespaceKey.KeyNamespace.Simulation, sim);
                this.activeHandleUnitOfWorkListeners.Remove(oldKey);

                foreach (HandleKey childKey
                                in this.activeHandleUnitOfWorkListeners.Where(key => key.IsParent(oldKey)).ToArray())
                {
                    var result = this.activeHandleUnitOfWorkListeners.Remove(childKey);
                }
            }
        }

        /// <summary>
        /// Copy Records
        /// </summary>
        /// <param name="work">UnitOfWork</param>
        /// <returns>int cmd</returns>
        public int CopyRecords(UnitOfWorkMsg work)
        {
            PrimaryKey key = new PrimaryKey(work.Namespace, work.NameKey);
            string firstName = key.FirstName;
            var sim = this.simulationManager.FindSimulation(firstName);
            return AddCommand(CommandCreator.Create(SimSessionCommand.CopyRecords, GetSessionDetail(), work, (ISimulationInternal)sim));
        }

        /// <summary>
        /// Get Copy Records
        /// </summary>
        /// <param name="cmdHandle">The command handle</param>
        /// <returns>CopyRecordsMsg</returns>
        public CopyRecordsMsg GetCopyRecordsMsg(int cmdHandle)
        {
            return this.GetCommandResult<CopyRecordsMsg>(cmdHandle);
        }

        /// <summary>
        /// CopySimObject
        /// </summary>
        /// <param name="work">whole object</param>
        /// <returns>int</returns>
        public int CopySimObject(UnitOfWorkMsg work)
        {
            // CopySimObjects clipboard value needs to be flush first.
            this.CopiedSimObjects = string.Empty;
            PrimaryKey key = new PrimaryKey(work.Namespace, work.NameKey);
            string firstName = key.FirstName;
            var sim = this.simulationManager.FindSimulation(firstName);
            return AddCommand(this.CommandCreator.Create(SimSessionCommand.CopySimObject, this.GetSessionDetail(), work, (ISimulationInternal)sim));
        }

        /// <summary>
        /// Creates the library.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The handle</returns>
        public int CreateLibrary(string name)
        {
            return AddCommand(CommandCreator.Create(SimSessionCommand.CreateLibrary, GetSessionDetail(), name));
        }

        /// <summary>
        /// creates user role.
        /// </summary>
        /// <param name="name">The name of role.</param>
        /// <returns>Returns The count of role.</returns>
        public int CreateUserRole(string name)
        {
            return AddCommand(CommandCreator.Create(SimSessionCommand.GetRole, GetSessionDetail(), name));
        }

        /// <summary>
        /// Deletes the sim.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The return value.</returns>
        public int DeleteSim(string name)
        {
            this.CleanupOnSimulationDelete(name, 0);
            return AddCommand(CommandCreator.Create(SimSessionCommand.DeleteSimulation, GetSessionDetail(), name, "0"));
        }

        private void CleanupOnSimulationDelete(string name, long simObjectId)
        {
            this.RemoveListeners(simObjectId);
            if (this.UseNumericChannel)
            {
                lock (this.numericChannelDataManager)
                {
                    this.numericChannelDataManager.RemoveSimulation(name, simObjectId);
                }

                lock (this.numericChannelDataManagerHandle)
                {
                    this.numericChannelDataManagerHandle.RemoveSimulation(name, simObjectId);
                }
            }
        }

        /// <summary>
        /// Disconnects the client.
        /// </summary>
        /// <returns>The return value.</returns>
        public int DisconnectClient()
        {
            licenseCheck.LicShutdown.Close(false);

            return AddCommand(CommandCreator.Create(SimSessionCommand.DisconnectClient, GetSessionDetail()));
        }

        /// <summary>
        /// <para>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</para>
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Exports the library.
        /// </summary>
        /// <param name="libName">Name of the library.</param>
        /// <param name="exportFormat">The format used for the file of the exported output.</param>
        /// <returns>A the handle for the export.</returns>
        public int ExportLibrary(string libName, string exportFormat)
        {
            ICommand cmd = CommandCreator.Create(SimSessionCommand.ExportLibrary, GetSessionDetail(), libName, exportFormat);
            return AddCommand(cmd);
        }

        /// <summary>
        /// Exports the sim.
        /// </summary>
        /// <param name="simName">Name of the sim.</param>
        /// <param name="exportFormat">The format used for the file of the exported output.</param>
        /// <returns>A the handle for the export.</returns>
        public int ExportSim(string simName, string exportFormat)
        {
            return AddCommand(CommandCreator.Create(SimSessionCommand.ExportSimulation, GetSessionDetail(), simName, exportFormat));
        }

        /// <summary>
        /// ExportSimObject
        /// </summary>
        /// <param name="ownerName">owner's name</param>
        /// <param name="ownerType">owner's type</param>
        /// <param name="objectId">object id</param>
        /// <param name="objectType">object type</param>
        /// <param name="options">export options</param>
        /// <returns>int</returns>
        public int ExportSimObject(string ownerName, string ownerType, long objectId, string objectType, Dictionary<string, string> options = null)
        {
            var sessionCommand = CommandCreator.Create(SimSessionCommand.ExportSimObject, GetSessionDetail(), ownerName, ownerType, objectType, objectId, (IReadOnlyDictionary<string, string>)options);
            return AddCommand(sessionCommand);
        }

        /// <summary>
        /// Fetches the unit of work handle.
        /// </summary>
        /// <param name="space">Object's name space</param>
        /// <param name="topObjectId">Object's id</param>
        /// <param name="objectId">Object's handle</param>
        /// <returns>integer</returns>
        public int FetchUnitOfWorkHandle(string space, long topObjectId, long objectId)
        {
            HandleKey key = this.simulationManager.GetNewHandleKey(space, topObjectId, objectId);
            lock (this.activeHandleUnitOfWorkListeners)
            {
                this.activeHandleUnitOfWorkListeners.Add(key);
            }

            if (UseNumericChannel)
            {
                lock (this.numericChannelDataManagerHandle)
                {
                    this.numericChannelDataManagerHandle.RegisterHandleKey(key);
                }
            }

            return AddCommand(CommandCreator.Create(SimSessionCommand.FetchUnitOfWork, GetSessionDetail(), key));
        }

        /// <summary>
        /// Fetches the unit of work name.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The integer handle</returns>
        /// <exception cref="ArgumentNullException">key cannot be null.</exception>
        public int FetchUnitOfWorkName(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key), $"key cannot be null argument in call to {nameof(SimSession)}.FetchUnitOfWork");
            }

            PrimaryKey nameKey = new PrimaryKey(key);

            if (!string.IsNullOrEmpty(nameKey.Name))
            {
                lock (this.activeNameUnitOfWorkListeners)
                {
                    this.activeNameUnitOfWorkListeners.Add(nameKey);
                }

                if (UseNumericChannel)
                {
                    lock (this.numericChannelDataManager)
                    {
                        this.numericChannelDataManager.RegisterPrimaryKey(nameKey);
                    }
                }
            }

            return AddCommand(CommandCreator.Create(SimSessionCommand.FetchUnitOfWork, GetSessionDetail(), nameKey));
        }

        /// <summary>
        /// <para>Fetches the unit of work name.</para>
        /// </summary>
        /// <param name="request"><para>The request.</para></param>
        /// <returns><para>The list of integer handles</para></returns>
        public List<int> FetchUnitOfWorks(FetchUnitOfWorkRequest request)
        {
            if (LogUtilities.IsDebugEnabled)
            {
                LogUtilities.LogDebug("FetchPendingItems( " + (request.Handles.Count + request.Keys.Count).ToString() + " items)");
            }

            var result = request.Keys.Select(this.FetchUnitOfWorkName).ToList();
            var result1 = request.Handles.Select(handle => FetchUnitOfWorkHandle(handle.Space, handle.TopObjectId, handle.ObjectId)).ToList();
            result.AddRange(result1);
            return result;
        }

        /// <summary>
        /// Gets the data manager.
        /// </summary>
        /// <param name="channelType">Returns the data manager.</param>
        /// <returns>ChannelDataManager</returns>
        public ChannelDataManager GetChannelDataManager(ChannelType channelType)
        {
            if (channelType == ChannelType.Numeric)
            {
                return this.numericChannelDataManager;
            }

            return null;
        }

        /// <summary>
        /// Gets the cmd status.
        /// </summary>
        /// <param name="cmdHandle">The cmd handle.</param>
        /// <returns>The status.</returns>
        public StatusMsg GetCmdStatus(int cmdHandle)
        {
            StatusMsg result = new StatusMsg();
            if (this.commands.TryGetValue(cmdHandle, out ICommand cmd))
            {
                result.Status = cmd.State;
                result.History = cmd.History;
            }
            else
            {
                result.Status = StatusMsg.State.CmdNotFound;
                result.History = "Command not found.";
            }

            return result;
        }

        public Task GetCmdTaskAsync(int cmdHandle)
        {
            Task result = null;
            if (this.commands.TryGetValue(cmdHandle, out ICommand cmd))
            {
                result = cmd.Task;
            }

            return result;
        }

        /// <summary>
        /// Gets the copy sim object handle.
        /// </summary>
        /// <param name="cmdHandle">The cmd handle.</param>
        /// <returns>The integer</returns>
        public int GetCopySimObjectHandle(int cmdHandle)
        {
            int result = -1;
            if (this.commands.TryRemove(cmdHandle, out var cmd))
            {
                AssertUtilities.IsKindOf(cmd, typeof(CopySimObjectCmd));
                CopySimObjectCmd copySimObject = cmd as CopySimObjectCmd;
                AssertUtilities.IsNotNull(copySimObject);
                this.CopiedSimObjects = copySimObject.CopiedSimObjects;
                result = cmd.SessionDetail.SessionId;
                cmd.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Gets the export sim object message.
        /// </summary>
        /// <param name="cmdHandle">The CMD handle.</param>
        /// <returns>Export Simulation Object Message</returns>
        public ExportSimObjectMsg GetExportSimObjectMsg(int cmdHandle)
        {
            return this.GetCommandResult<ExportSimObjectMsg>(cmdHandle);
        }

        /// <summary>
        /// Gets the copy simulation message for clone.
        /// </summary>
        /// <param name="cmdHandle">The command handle.</param>
        /// <returns>The Copy Simulation Message</returns>
        public CopySimulationMsg GetCopySimulationMsg(int cmdHandle)
        {
            return this.GetCommandResult<CopySimulationMsg>(cmdHandle);
        }

        /// <summary>
        /// Gets the export library message.
        /// </summary>
        /// <param name="cmdHandle">The command handle.</param>
        /// <returns>The Library Message</returns>
        public ExportLibraryMsg GetExportLibraryMsg(int cmdHandle)
        {
            return this.GetCommandResult<ExportLibraryMsg>(cmdHandle);
        }

        /// <summary>
        /// Gets the export simulation message.
        /// </summary>
        /// <param name="cmdHandle">The command handle.</param>
        /// <returns>The Simulation Message</returns>
        public ExportSimulationMsg GetExportSimulationMsg(int cmdHandle)
        {
            return this.GetCommandResult<ExportSimulationMsg>(cmdHandle);
        }

        /// <summary>
        /// Gets the import library message.
        /// </summary>
        /// <param name="cmdHandle">The command handle.</param>
        /// <returns>The Library Message</returns>
        public ImportLibraryMsg GetImportLibraryMsg(int cmdHandle)
        {
            return this.GetCommandResult<ImportLibraryMsg>(cmdHandle);
        }

        /// <summary>
        /// Gets the import simulation message.
        /// </summary>
        /// <param name="cmdHandle">The command handle.</param>
        /// <returns>The Simulation Message</returns>
        public ImportSimulationMsg GetImportSimulationMsg(int cmdHandle)
        {
            return this.GetCommandResult<ImportSimulationMsg>(cmdHandle);
        }

        /// <summary>
        /// Gets the load help message.
        /// </summary>
        /// <param name="cmdHandle">The command handle.</param>
        /// <returns>The Load Help Message</returns>
        public LoadHelpMsg GetLoadHelpMsg(int cmdHandle)
        {
            return this.GetCommandResult<LoadHelpMsg>(cmdHandle);
        }

        /// <summary>
        /// Gets the move simulation message.
        /// </summary>
        /// <param name="cmdHandle">thecommand handle</param>
        /// <returns>The Simulation Message</returns>
        public MoveSimulationMsg GetMoveSimulationMsg(int cmdHandle)
        {
            return this.GetCommandResult<MoveSimulationMsg>(cmdHandle);
        }

        /// <summary>
        /// Gets the role.
        /// </summary>
        /// <param name="cmdHandle">The cmd handle.</param>
        /// <returns>The Role Message</returns>
        public RoleMsg GetRole(int cmdHandle)
        {
            return this.GetCommandResult<RoleMsg>(cmdHandle);
        }

        /// <summary>
        /// Gets the role information.
        /// </summary>
        /// <param name="cmdHandle">The cmd handle.</param>
        /// <returns>The available roles message</returns>
        public AvailableRolesMsg GetRoleInfo(int cmdHandle)
        {
            return this.GetCommandResult<AvailableRolesMsg>(cmdHandle);
        }

        /// <summary>
        /// Gets the save help message.
        /// </summary>
        /// <param name="cmdHandle">The command handle.</param>
        /// <returns>The Save Help Message</returns>
        public SaveHelpMsg GetSaveHelpMsg(int cmdHandle)
        {
            return this.GetCommandResult<SaveHelpMsg>(cmdHandle);
        }

        /// <summary>
        /// Gets the returned result of the given command, if the command has completed.  Errors are returned
        /// asynchronously (by the Command System).
        /// </summary>
        /// <typeparam name="T">The Result Type</typeparam>
        /// <param name="cmdHandle">The command handle.</param>
        /// <returns>The Result or Null.</returns>
        private T GetCommandResult<T>(int cmdHandle) where T : class
        {
            T result = null;
            if (this.commands.TryRemove(cmdHandle, out var cmd))
            {
                // NOTE: Errors are returned asynchronously by the Command System
                result = cmd.Result as T;
                cmd.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Gets the server info.
        /// </summary>
        /// <returns>Server Information</returns>
        public ServerInfoMsg GetServerInfo()
        {
            return new ServerInfoMsg(this.SessionId);
        }

        /// <summary>
        /// Gets the simulation.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The Simulation Message</returns>
        public SimulationMsg GetSim(string name)
        {
            return this.simulationManager.GetSimulation(name);
        }

        /// <summary>
        /// Gets the simulation handle.
        /// </summary>
        /// <param name="cmdHandle">The cmd handle.</param>
        /// <returns>The Simulation Message</returns>
        public SimulationMsg GetSimHandle(int cmdHandle)
        {
            SimulationMsg result = null;
            if (this.commands.TryRemove(cmdHandle, out var cmd))
            {
                try
                {
                    this.commandsMapingWithiConfig.TryRemove(cmd.GuidHandle, out int _);

                    // NOTE: Errors are returned asynchronously by the Command System
                    result = cmd.Result as SimulationMsg;
                }
                catch (AggregateException ex)
                {
                    ex.Flatten().Handle(exception =>
                    {
                        if ((exception as System.ServiceModel.FaultException)?.Code != null)
                        {
                            if ((exception as System.ServiceModel.FaultException)?.Code.Name == "LicenseError")
                            {
                                throw new FaultException<CommandFault>(new CommandFault() { Message = exception.Message, Source = exception.Source }, new FaultReason((exception as System.ServiceModel.FaultException).Code.Name));
                            }

                            if ((exception as System.ServiceModel.FaultException).Code.Name == "ApplicationState")
                            {
                                throw exception as System.ServiceModel.FaultException;
                            }
                        }

                        if (exception is ModelConversionException)
                        {
                            throw new FaultException<CommandFault>(new CommandFault() { Message = exception.Message, Source = exception.Source }, new FaultReason("ModelConversion"));
                        }

                        throw new FaultException<CommandFault>(new CommandFault() { Message = exception.ToString(), Source = exception.Source });
                    });
                }
                catch (Exception ex)
                {
                    throw new FaultException<CommandFault>(new CommandFault() { Message = ex.ToString(), Source = ex.Source });
                }
                finally
                {
                    cmd.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the thermo server version handle.
        /// </summary>
        /// <returns>Thermo Information</returns>
        public ThermoInfoMsg GetThermoServerVersion()
        {
            var result = new ThermoInfoMsg();

            string version = ThermoManager.GetThermoVersion();
            if (!string.IsNullOrEmpty(version))
            {
                result.Version = version;
            }

            return result;
        }

        /// <summary>
        /// Gets the number of days left until the license expires.
        /// </summary>
        /// <returns>The license expiry data.</returns>
        public string GetLicenseExpiryData()
        {
            return this.licenseCheck.LicInfoShared.GetNoOfDaysLeftForLicenseExpiry();
        }

        /// <summary>
        /// Gets the variables for spec set.
        /// </summary>
        /// <param name="simName">Name of the sim.</param>
        /// <param name="specSet">The spec set.</param>
        /// <returns>The variables of the spec set</returns>
        public string GetVariablesForSpecSet(string simName, int specSet)
        {
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfStringNullOrEmptyArgument(simName, nameof(simName));
            return this.simulationManager.FindSimulation(simName).MainFlowsheet.GetSpecSetManager().GetVariablesBySpecSet(specSet);
        }

        /// <summary>
        /// Gets the unit of work message.
        /// </summary>
        /// <param name="unitOfWorkHandles">The unit of work cmd handles.</param>
        /// <returns>The UnitOfWorkWithStatusMessage</returns>
        public Dictionary<int, UnitOfWorkWithStatusMessage> GetUnitOfWorkMsg(int[] unitOfWorkHandles)
        {
            var results = new Dictionary<int, UnitOfWorkWithStatusMessage>();

            foreach (var cmdHandle in unitOfWorkHandles)
            {
                var unitOfWorkMessage = new UnitOfWorkWithStatusMessage { CommandStatus = this.GetCmdStatus(cmdHandle) };
                if (unitOfWorkMessage.CommandStatus.Status == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success)
                {
                    unitOfWorkMessage.UnitOfWorkMessage = this.GetCommandResult<UnitOfWorkMsg>(cmdHandle);
                }

                results.Add(cmdHandle, unitOfWorkMessage);
            }

            return results;
        }

        /// <summary>
        /// Gets the uom slate.
        /// </summary>
        /// <param name="cmdHandle">The cmd handle.</param>
        /// <returns>The UOM Scale</returns>
        public SlateMsg GetUomSlate(int cmdHandle)
        {
            return this.GetCommandResult<SlateMsg>(cmdHandle);
        }

        /// <summary>
        /// Gets the uom slate information.
        /// </summary>
        /// <param name="cmdHandle">The cmd handle.</param>
        /// <returns>Requested information</returns>
        public AvailableSlatesMsg GetUomSlatesInfo(int cmdHandle)
        {
            return this.GetCommandResult<AvailableSlatesMsg>(cmdHandle);
        }

        /// <summary>
        /// Gets the variable types.
        /// </summary>
        /// <param name="cmdHandle">The command handle.</param>
        /// <returns>The variable types</returns>
        public AvailableVariableTypesMsg GetVariableTypes(int cmdHandle)
        {
            return this.GetCommandResult<AvailableVariableTypesMsg>(cmdHandle);
        }

        /// <summary>
        /// Checks the and import library.
        /// </summary>
        /// <param name="importLibraryName">Name of the import library.</param>
        /// <param name="libraryDataStream">The library data stream.</param>
        /// <param name="canForceImport">if set to <c>true</c> [can force import].</param>
        /// <returns>The new library name</returns>
        public string CheckAndImportLibrary(string importLibraryName, System.IO.MemoryStream libraryDataStream, bool canForceImport)
        {
            if (!canForceImport && SimCentral.Server.FrontEnd.Commands.Library.ImportLibraryFacade.IsValidLibraryExists(importLibraryName))
            {
                return SimCentral.Server.FrontEnd.Commands.Library.ImportLibraryFacade.GetNextLibraryName();
            }

            return this.ImportLibrary(importLibraryName, libraryDataStream).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Imports the library.
        /// </summary>
        /// <param name="importLibraryName">The import lib name.</param>
        /// <param name="libraryDataStream">The file stream.</param>
        /// <returns>The Handle</returns>
        public int ImportLibrary(string importLibraryName, System.IO.MemoryStream libraryDataStream)
        {
            System.IO.MemoryStream decompressedStream = null;
            try
            {
                GetDecompressedStream(libraryDataStream, out decompressedStream);

                DiagnosticUtilities.LogCompressionDetailsEnd(
                    "Import",
                    "Library",
                    "Decompression",
                    "Completed",
                    libraryDataStream.Length,
                    decompressedStream.Length);

                return AddCommand(CommandCreator.Create(SimSessionCommand.ImportLibrary, GetSessionDetail(), importLibraryName, decompressedStream));
            }
            finally
            {
                decompressedStream?.Dispose();
            }
        }

        /// <summary>
        /// Gets the decompressed stream.
        /// </summary>
        /// <param name="libraryDataStream">The library data stream.</param>
        /// <param name="decompressedStream">The decompressed stream.</param>
        private static void GetDecompressedStream(System.IO.MemoryStream libraryDataStream, out System.IO.MemoryStream decompressedStream)
        {
            if (libraryDataStream.Length > 0)
            {
                DeflateCompressionUtilities.Decompress(libraryDataStream, out decompressedStream);
                return;
            }
            else
            {
                decompressedStream = libraryDataStream;
            }
        }

        /// <summary>
        /// Imports the sim.
        /// </summary>
        /// <param name="importSimName">The import sim name.</param>
        /// <param name="creator">The creator.</param>
        /// <param name="simDataStream">The sim data stream.</param>
        /// <returns>The Handle</returns>
        public int ImportSim(string importSimName, string creator, System.IO.MemoryStream simDataStream)
        {
            System.IO.MemoryStream decompressedStream = null;
            try
            {
                DeflateCompressionUtilities.Decompress(simDataStream, out decompressedStream);

                DiagnosticUtilities.LogCompressionDetailsEnd(
                    "Import",
                    "Simulation",
                    "Decompression",
                    "Completed",
                    simDataStream.Length,
                    decompressedStream.Length);

                return AddCommand(CommandCreator.Create(SimSessionCommand.ImportSimulation, GetSessionDetail(), importSimName, creator, decompressedStream));
            }
            finally
            {
                decompressedStream?.Dispose();
            }
        }

        /// <summary>
        /// Listrole infos the specified.
        /// </summary>
        /// <returns>Handle</returns>
        public int ListRoleInfo()
        {
            return AddCommand(CommandCreator.Create(SimSessionCommand.ListRoleNames, GetSessionDetail()));
        }

        /// <summary>
        /// List the Uom slate infos.
        /// </summary>
        /// <returns>Handle</returns>
        public int ListUomSlatesInfo()
        {
            return AddCommand(CommandCreator.Create(SimSessionCommand.ListSlateNames, GetSessionDetail()));
        }

        /// <summary>
        /// Lists the variable types.
        /// </summary>
        /// <returns>Handle</returns>
        public int ListVariableTypes()
        {
            return AddCommand(CommandCreator.Create(SimSessionCommand.ListVariableTypes, GetSessionDetail()));
        }

        /// <summary>
        /// Loads the help.
        /// </summary>
        /// <param name="libraryName">Name of the library.</param>
        /// <param name="modelName">Name of the model.</param>
        /// <returns>Handle</returns>
        public int LoadHelp(string libraryName, string modelName)
        {
            return AddCommand(CommandCreator.Create(SimSessionCommand.LoadHelp, GetSessionDetail(), libraryName, modelName));
        }

        /// <summary>
        /// Moves the sim.
        /// </summary>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        /// <returns>Handle</returns>
        public int MoveSim(string oldName, string newName)
        {
            return AddCommand(CommandCreator.Create(SimSessionCommand.MoveSimulation, GetSessionDetail(), oldName, newName));
        }

        /// <summary>
        /// Paste SimObject
        /// </summary>
        /// <param name="work">message to copy simulation object</param>
        /// <returns>int</returns>
        public int PasteSimObject(UnitOfWorkMsg work)
        {
            AssertUtilities.IsNotNull(work);
            ItemMsg item = work.NewItems[0];
            AssertUtilities.IsNotNull(item.Strings);

            // For simulation level sim paste operations, OwnerId won't be set.
            // This means we either need to parse NameKey, which is formatted as _FlowsheetName.SimulationObjectName,
            // to get the flowsheet name, or search by simulation name, which the simulation manager will attempt
            // to do if flowsheet name is empty. Either one would work.
            string flowsheetName = work.NameKey.Split('.')[0];
            var sim = this.simulationManager.FindSimulation(flowsheetName);

            if (item.Strings.ContainsKey("Paste"))
            {
                // standard paste uses CopiedSimObjects
                item.Strings["Paste"] = this.CopiedSimObjects;
                return AddCommand(CommandCreator.Create(SimSessionCommand.PasteSimObject, GetSessionDetail(), work, (ISimulationInternal)sim));
            }
            else if (item.Strings.ContainsKey("PasteReference"))
            {
                // paste artifact using Xml element passed in through itemMsg.Strings["PasteReference"]
                if (this.CopiedSimObjects != null)
                {
                    var referenceElement = System.Xml.Linq.XElement.Parse(this.CopiedSimObjects).Element(Flowsheet.XNamespaceZaldeLin + "Reference");
                    if (referenceElement != null)
                    {
                        return this.PasteFlowsheetReference(work, referenceElement, item, (ISimulationInternal)sim);
                    }
                }

                // Let the core piece figure the handler.
                item.Strings["PasteReference"] = this.CopiedSimObjects;
                return AddCommand(CommandCreator.Create(SimSessionCommand.UpdateUnitOfWork, this.GetSessionDetail(), work));
            }

            return 0;
        }

        /// <summary>
        /// Paste Sim Flowsheet Reference
        /// </summary>
        /// <param name="work">unit of work</param>
        /// <param name="referenceElement">reference element</param>
        /// <param name="item">item msg</param>
        /// <param name="sim">sim</param>
        /// <returns>int</returns>
        private int PasteFlowsheetReference(UnitOfWorkMsg work, System.Xml.Linq.XElement referenceElement, ItemMsg item, ISimulationInternal sim)
        {
            System.Xml.Linq.XElement copyObject = new System.Xml.Linq.XElement(System.Xml.Linq.XNamespace.Get("http://vendor.example/NextGenSim/Schema2.0.0") + "CopyObjects");
            System.Xml.Linq.XElement widthElement = referenceElement.Element(Flowsheet.XNamespaceZaldeLin + "Width");
            double topBorderOffset = widthElement != null ? (double.Parse(widthElement.Value, CultureInfo.InvariantCulture) / 2) : 0;
            System.Xml.Linq.XElement xElement = referenceElement.Element(Flowsheet.XNamespaceZaldeLin + "X");
            if (xElement != null)
            {
                xElement.Value = topBorderOffset.ToString(CultureInfo.InvariantCulture);
            }

            System.Xml.Linq.XElement yElement = referenceElement.Element(Flowsheet.XNamespaceZaldeLin + "Y");
            if (yElement != null)
            {
                yElement.Value = "0";
            }

            copyObject.Add(referenceElement);
            item.Strings["PasteReference"] = copyObject.ToString();
            return AddCommand(CommandCreator.Create(SimSessionCommand.PasteSimObject, this.GetSessionDetail(), work, sim));
        }

        /// <summary>
        /// Pastes the records.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <returns>Handle</returns>
        public int PasteRecords(UnitOfWorkMsg work)
        {
            work.ThrowIfNullArgument(nameof(work));
            work.NameKey.ThrowIfNullArgument(nameof(work.NameKey));
            string itemName = work.NameKey.Split('.')[0];
            var sim = this.simulationManager.FindSimulation(itemName);
            return AddCommand(CommandCreator.Create(SimSessionCommand.PasteRecords, this.GetSessionDetail(), work, (ISimulationInternal)sim));
        }

        /// <summary>
        /// Releases the unit of work handle.
        /// </summary>
        /// <param name="space">The name space.</param>
        /// <param name="topObjectId">Object's name space</param>
        /// <param name="objectId">Object's id</param>
        /// <returns>Removed or not</returns>
        public int ReleaseUnitOfWorkHandle(string space, long topObjectId, long objectId)
        {
            if (objectId < 1)
            {
                return -1;
            }

            HandleKey key = new HandleKey(space, topObjectId, objectId);
            var hadResult = false;
            if (UseNumericChannel)
            {
                lock (this.numericChannelDataManagerHandle)
                {
                    this.numericChannelDataManagerHandle.UnregisterPrimaryKey(key);
                }
            }

            lock (this.activeHandleUnitOfWorkListeners)
            {
                hadResult = this.activeHandleUnitOfWorkListeners.Remove(key);
            }

            if (!hadResult)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Releases the unit of work name.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Removed or not</returns>
        public int ReleaseUnitOfWorkName(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return -1;
            }

            PrimaryKey nameKey = new PrimaryKey(key);
            var hadResult = false;
            if (UseNumericChannel)
            {
                lock (this.numericChannelDataManager)
                {
                    this.numericChannelDataManager.UnregisterPrimaryKey(nameKey);
                }
            }

            lock (this.activeNameUnitOfWorkListeners)
            {
                hadResult = this.activeNameUnitOfWorkListeners.Remove(nameKey);
            }

            if (!hadResult)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Saves the help.
        /// </summary>
        /// <param name="libraryName">Name of the library.</param>
        /// <param name="modelName">Name of the model.</param>
        /// <param name="version">The version.</param>
        /// <param name="helpContent">Content of the help.</param>
        /// <param name="work">The work.</param>
        /// <returns>The handle</returns>
        public int SaveHelp(string libraryName, string modelName, int version, byte[] helpContent, UnitOfWorkMsg work)
        {
            return AddCommand(CommandCreator.Create(SimSessionCommand.SaveHelp, GetSessionDetail(), libraryName, modelName, version, helpContent, work));
        }

        /// <summary>
        /// The get Uom slate.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Handle</returns>
        public int UomSlate(string name)
        {
            return AddCommand(CommandCreator.Create(SimSessionCommand.GetSlate, GetSessionDetail(), name));
        }

        /// <summary>
        /// Updates the undo redo.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <returns>Returns the Handle</returns>
        public int UpdateUndoRedo(UnitOfWorkMsg work)
        {
            return AddCommand(CommandCreator.Create(SimSessionCommand.UndoRedo, GetSessionDetail(), work));
        }

        /// <summary>
        /// Updates the unit of work.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <returns>Returns the Handle</returns>
        public int UpdateUnitOfWork(UnitOfWorkMsg work)
        {
            return AddCommand(CommandCreator.Create(SimSessionCommand.UpdateUnitOfWork, GetSessionDetail(), work));
        }

        /// <summary>
        /// Gets current commands count which yet to complete
        /// </summary>
        /// <returns>The number of commands</returns>
        public int GetInProgressCommandCount()
        {
            return this.commands.Count;
        }

        /// <summary>
        /// Clears the simulation handle.
        /// </summary>
        /// <param name="cmdHandle">The cmd handle.</param>
        /// <returns>The return value of the clear</returns>
        public string ClearSimHandle(int cmdHandle)
        {
            string result = null;
            if (this.commands.TryRemove(cmdHandle, out var cmd))
            {
                try
                {
                    DeleteSimulationCmd deleteSimulation = (DeleteSimulationCmd)cmd;
                    result = deleteSimulation.SimObjectId > 0 ? deleteSimulation.SimObjectId.ToString(CultureInfo.InvariantCulture) : deleteSimulation.SimName;
                }
                finally
                {
                    cmd.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Clears the command handle.
        /// </summary>
        /// <param name="cmdHandle">The cmd handle.</param>
        public void ClearCommandHandle(int cmdHandle)
        {
            if (this.commands.TryRemove(cmdHandle, out var cmd))
            {
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Clears the close sim handle.
        /// </summary>
        /// <param name="cmdHandle">The cmd handle.</param>
        /// <returns>The clear status</returns>
        public string ClearCloseSimHandle(int cmdHandle)
        {
            string result = null;
            if (this.commands.TryRemove(cmdHandle, out var cmd))
            {
                try
                {
                    result = ((CloseSimulationCmd)cmd).SimObjectId.ToString(CultureInfo.InvariantCulture);
                }
                finally
                {
                    cmd.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the import sim object message.
        /// </summary>
        /// <param name="cmdHandle">The CMD handle.</param>
        /// <returns>The Simulation Object Message</returns>
        public ImportSimObjectMsg GetImportSimObjectMsg(int cmdHandle)
        {
            return this.GetCommandResult<ImportSimObjectMsg>(cmdHandle);
        }

        /// <summary>
        /// The import SimOject
        /// </summary>
        /// <param name="ownerName">The ownerName of SimObject</param>
        /// <param name="ownerType">The ownerType of SimObject</param>
        /// <param name="objectType">The objectType of SimObject</param>
        /// <param name="objectId">The objectId of SimObject</param>
        /// <param name="stream">The stream</param>
        /// <returns>handle</returns>
        public int ImportSimObject(string ownerName, string ownerType, string objectType, long objectId, System.IO.MemoryStream stream)
        {
            return AddCommand(CommandCreator.Create(SimSessionCommand.ImportSimObject, GetSessionDetail(), ownerName, ownerType, objectType, objectId, (System.IO.Stream)stream));
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">Whether we are currently disposing the session.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            LogUtilities.LogMilestone("//Conn [{0}] Finishing client session...", this.SessionId);

            licenseCheck.LicShutdown.Close(false);

            this.CleanupSimulationSession();
            this.UnregisterCallbackHandler();

            this.ClearListeners();
            this.HandlePendingCommands();

            // Clean up the library manager
            LibManager.DisconnectClient(SessionId);

            (this.CommandCreator as System.IDisposable)?.Dispose();

            // Unregister the session
            int oldSessionId = this.SessionId;
            LogUtilities.LogDebug("//Conn [{0}] SimulationManager Unregister SimSession", this.SessionId);
            this.simulationManager.UnregisterSimSession(this.SessionId);

            LogUtilities.LogMilestone("//Conn [{0}] Stopping client session...", oldSessionId);

            GarbageCollectionSupport.Collect();
            if (LogUtilities.DiagMemoryUsage.IsDiagnosticFlagsOn)
            {
                LogUtilities.DiagMemoryUsage.WriteLine("SimSession Dispose ({0}):\n{1}", this.GetType().FullName, Ixvoto.Utilities.Memory.MemoryStatus.Report(true, null));
            }

            this.SessionId = -1;
        }

        internal void UnregisterCallbackHandler()
        {
            CallbackChangeEvent -= this.CallbackChangeHandler;
        }

        /// <summary>
        /// Handles any commands that are still running.
        /// </summary>
        private void HandlePendingCommands()
        {
            List<ICommand> pending = this.commands.Values.ToList();
            if (pending.Count > 0)
            {
                LogUtilities.LogDebug("//Conn [{0}] SimSession - HandlePendingCommands: {1}", this.SessionId, pending.Count);
            }

            foreach (ICommand cmd in pending)
            {
                try
                {
                    Command command = cmd as Command;
                    if ((command != null) && !(command is DisconnectClientCmd))
                    {
                        if (command.Task?.Status == TaskStatus.Running)
                        {
                            TaskHelper.WaitInfinite(command.Task, 600000); // Longest (tested) solve time for a complex model is ~ 6 minutes
                        }
                        else
                        {
                            command.Abort();
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (LogUtilities.IsDebugEnabled)
                    {
                        LogUtilities.LogDebug("An exception occurred in SimSession.Dispose().");
                        LogUtilities.LogDebug(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the listeners.
        /// </summary>
        private void ClearListeners()
        {
            LogUtilities.LogDebug("//Conn [{0}] SimSession - ClearListeners", this.SessionId);
            lock (this.activeNameUnitOfWorkListeners)
            {
                this.activeNameUnitOfWorkListeners.Clear();
            }

            lock (this.activeHandleUnitOfWorkListeners)
            {
                this.activeHandleUnitOfWorkListeners.Clear();
            }
        }

        /// <summary>
        /// Cleans up simulation session.
        /// </summary>
        private void CleanupSimulationSession()
        {
            LogUtilities.LogDebug("//Conn [{0}] SimSession - CleanupSimulationSession", this.SessionId);
            int id = this.SessionId;

            // Prepare to remove client session from the simulation session list
            for (int i = 0; i < simulations.Count;)
            {
                Tuple<ISimulationInternal, IList<int>> sim = simulations[i];
                if (sim.Item2.Contains(id))
                {
                    if (sim.Item2.Count > 1)
                    {
                        LogUtilities.LogDebug("//Conn [{0}] SimSession - CleanupSimulationSession - other sessions exist", this.SessionId);
                        sim.Item2.Remove(id);
                        ++i;
                        continue;
                    }
                    else
                    {
                        LogUtilities.LogDebug("//Conn [{0}] SimSession - CleanupSimulationSession - no other sessions", this.SessionId);
                        sim.Item1?.Close(id);
                    }
                }
                else
                {
                    ++i;
                }
            }
        }

        /// <summary>
        /// Adds the command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The handle</returns>
        internal int AddCommand(ICommand command)
        {
            int result;
            if (this.commands.TryAdd(command.Id, command))
            {
                command.Queue(this.taskStarter);

                CommandCreated?.Invoke(command);

                result = command.Id;
            }
            else
            {
                // something went wrong if this failed.
                command.Abort();
                command.Dispose();
                throw new ArgumentException(StringUtilities.FormatWith("Unable to add command {0}: {1}.", command.GetType(), command.Id));
            }

            return result;
        }

        /// <summary>
        /// Processes a change for the specified object.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="work">The work.</param>
        /// <param name="sessionIdOnly">The only session the work is meant for, if any.</param>
        private void CallbackChangeHandler(object sender, UnitOfWorkMsg work, int? sessionIdOnly)
        {
            // Ignore empty work and work that is designated for another session.
            if ((work == null) || string.IsNullOrEmpty(work.Namespace) || (sessionIdOnly.HasValue && (this.SessionId != sessionIdOnly.Value)))
            {
                return;
            }

            // See whehter the work's namespace-id matches a willing recipient that has expressed explicit interest in that object
            bool isMatch = InActiveHandleUnitOfWorkListeners(work) || this.InActiveNameUnitOfWorkListeners(work);
            var newKey = new PrimaryKey(work.Namespace, work.NameKey);

            if (!isMatch && newKey.OriginalLevels.Count != 0)
            {
                return;
            }

            if (ShouldAddToQueue(UseNumericChannel, work, sender as ISimulation))
            {
                this.callbacks.Enqueue(work);

                // Handle name changes
                if (work.DirtyItems != null)
                {
                    this.RenamePrimaryKeys(work);
                }
            }
        }

        /// <summary>
        /// Checks whether the specified unit-of-work (UOW) message matches any registered Handle recipients.
        /// </summary>
        /// <param name="work">A UOW</param>
        /// <returns>Whether the message represented matched any registered listeners</returns>
        private bool InActiveHandleUnitOfWorkListeners(UnitOfWorkMsg work)
        {
            HandleKey key = new HandleKey(work.Namespace, work.TopObjectId, work.ObjectId);
            lock (this.activeHandleUnitOfWorkListeners)
            {
                return this.activeHandleUnitOfWorkListeners.Contains(key);
            }
        }

        /// <summary>
        /// Checks whether the specified unit-of-work (UOW) message matches any registered Name recipients.
        /// </summary>
        /// <param name="work">A UOW</param>
        /// <returns>Whether the message represented matched any registered listeners</returns>
        private bool InActiveNameUnitOfWorkListeners(UnitOfWorkMsg work)
        {
            var key = new PrimaryKey(work.Namespace, work.NameKey);
            lock (this.activeNameUnitOfWorkListeners)
            {
                return this.activeNameUnitOfWorkListeners.Contains(key);
            }
        }

        private void RenameActiveUnitOfWorkListenerPrimaryKeys(PrimaryKey oldKey, PrimaryKey newKey)
        {
            lock (this.activeNameUnitOfWorkListeners)
            {
                if (activeNameUnitOfWorkListeners.Remove(oldKey))
                {
                    activeNameUnitOfWorkListeners.Add(newKey);
                }

                // If we have registered any sub-objects, update those to the
                // new name and also preserve the listener request.
                foreach (PrimaryKey childKey
                            in this.activeNameUnitOfWorkListeners.Where(key => key.IsParent(oldKey)).ToArray())
                {
                    activeNameUnitOfWorkListeners.Remove(childKey); // release the old
                    string relativePath = childKey.GetRelativePath(oldKey);
                    PrimaryKey resultKey = new PrimaryKey(newKey, relativePath);
                    activeNameUnitOfWorkListeners.Add(resultKey); // add the update that preserves the original listening intent
                }
            }
        }

        /// <summary>
        /// Renames the primary keys.
        /// </summary>
        /// <param name="work">The work.</param>
        private void RenamePrimaryKeys(UnitOfWorkMsg work)
        {
            // FILTER AND CONVERT IF RENAME DIRTY
            foreach (var dirty in work.DirtyItems)
            {
                string result;
                if ((dirty.Strings != null) && dirty.Strings.TryGetValue("Rename", out result))
                {
                    PrimaryKey workKey = new PrimaryKey(work.Namespace, work.NameKey);
                    PrimaryKey oldKey = new PrimaryKey(workKey, dirty.Name);
                    PrimaryKey newKey = new PrimaryKey(workKey, result);

                    RenameActiveUnitOfWorkListenerPrimaryKeys(oldKey, newKey);

                    if (this.UseNumericChannel)
                    {
                        lock (this.numericChannelDataManager)
                        {
                            this.numericChannelDataManager.RenamePrimaryKeys(oldKey, newKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the SessionDetail object
        /// </summary>
        /// <returns>Session Details</returns>
        public SessionDetail GetSessionDetail()
        {
            return new SessionDetail(this, this.simulationManager);
        }

        /// <summary>
        /// Gets the ManageEntitiesImplementation
        /// </summary>
        /// <value>
        /// The ManageEntityImplementationInstance
        /// </value>
        private SimCentral.Server.FrontEnd.IConfigImplementation.ManageEntitiesImplementation ManageEntityImplementationInstance
        {
            get
            {
                return this.manageEntitiesImplementation ?? this.CreateManageEntitiesImplementation();
            }
        }

        /// <summary>
        /// Creates an instance of ManageEntitiesImplementation class
        /// </summary>
        /// <returns>ManageEntitiesImplementation instance</returns>
        private SimCentral.Server.FrontEnd.IConfigImplementation.ManageEntitiesImplementation CreateManageEntitiesImplementation()
        {
            this.manageEntitiesImplementation =
                new SimCentral.Server.FrontEnd.IConfigImplementation.ManageEntitiesImplementation(
                    this.taskStarter,
                    commands,
                    this.commandsMapingWithiConfig,
                    this.CommandCreator,
                    this.entityActions)
                {
                    SessionDetail = this.GetSessionDetail(),
                };

            return this.manageEntitiesImplementation;
        }

        /// <summary>
        /// Gets the ManageEntitiyContentImplementation.
        /// </summary>
        /// <value>
        /// The ManageEntitiesContentImplementationInstance.
        /// </value>
        private SimCentral.Server.FrontEnd.IConfigImplementation.ManageEntitiyContentImplementation ManageEntitiesContentImplementationInstance
        {
            get
            {
                return this.manageEntitiesContentImplementation ?? this.CreatemanageEntitiesContentImplementation();
            }
        }

        public static SynchronizedCollection<TaskCompletionSource<bool>> CommunicationGates
        {
            get { return SharedCommunicationGates; }
        }

        public static void EnterGate()
        {
            if (CommunicationGates.Count == 0)
            {
                return;
            }

            // If this condition is true, initialization took too long.
            if (CommunicationGates.Any(a => (TaskStatus.WaitingForActivation == a.Task.Status) && !a.Task.Wait(120000)))
            {
                throw new System.TimeoutException("Server did not initialize in the allotted time.");
            }

            // Remove all completed gate events and report any failures
            if (CommunicationGates.ToList().Where(a => TaskStatus.RanToCompletion == a.Task.Status).Any(gate => !CommunicationGates.Remove(gate)))
            {
                throw new CommunicationException("Could not remove completed gate.");
            }
        }

        /// <summary>
        /// Creates an instance of ManageEntitiyContentImplementation class
        /// </summary>
        /// <returns>ManageEntitiyContentImplementation instance</returns>
        private SimCentral.Server.FrontEnd.IConfigImplementation.ManageEntitiyContentImplementation CreatemanageEntitiesContentImplementation()
        {
            this.manageEntitiesContentImplementation =
                new SimCentral.Server.FrontEnd.IConfigImplementation.ManageEntitiyContentImplementation
                    (
                        this.entityActions,
                        this.simulationManager,
                        this.taskStarter,
                        this.commands,
                        this.commandsMapingWithiConfig,
                        this.CommandCreator)
                {
                    SessionDetail = this.GetSessionDetail(),
                };

            return this.manageEntitiesContentImplementation;
        }

        /// <summary>
        /// Creates the entities based on the entityData
        /// </summary>
        /// <param name="securityToken">The security token</param>
        /// <param name="entityData">The collection of entity data</param>
        /// <param name="locale">The locale</param>
        /// <param name="operationId">The operation id</param>
        /// <returns>The output of the operation</returns>
        public SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult CreateEntities(string securityToken, SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data.CreateEntityDataCollection entityData, string locale, out Guid operationId)
        {
            return this.ManageEntityImplementationInstance.CreateEntities(securityToken, entityData, locale, out operationId);
        }

        /// <summary>
        /// Deletes the entities based on the entityData
        /// </summary>
        /// <param name="securityToken">The security token</param>
        /// <param name="entityData">The collection of entity data</param>
        /// <param name="locale">The locale</param>
        /// <param name="operationId">The operation id</param>
        /// <returns>The output of the operation</returns>
        public SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult DeleteEntities(string securityToken, DeleteEntityDataCollection entityData, string locale, out Guid operationId)
        {
            if ((entityData != null)
                && (entityData.Count > 0)
                && entityData[0].Handle.NamePath == "DeleteSimulation")
            {
                this.CleanupOnSimulationDelete(entityData[1].Handle.NamePath, Convert.ToInt64(entityData[2].Handle.NamePath, CultureInfo.InvariantCulture));
            }

            return this.ManageEntityImplementationInstance.DeleteEntities(securityToken, entityData, locale, out operationId);
        }

        /// <summary>
        /// Gets the data format and data properties of the entities based on the handles
        /// </summary>
        /// <param name="securityToken">The security token</param>
        /// <param name="handles">The collection of handles</param>
        /// <param name="desiredProperties">The requested desired properties</param>
        /// <param name="desiredDataFormat">The desired data format</param>
        /// <param name="locale">The locale</param>
        /// <param name="queryId">The query id (in/out parameter)</param>
        /// <returns>The output of the operation</returns>
        public SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult OpenEntityData(string securityToken, SourceHandleCollection handles, StringCollection desiredProperties, EntityDataFormat desiredDataFormat, string locale, out System.Guid queryId)
        {
            return this.ManageEntitiesContentImplementationInstance.OpenEntityData(securityToken, handles, desiredProperties, desiredDataFormat, locale, out queryId);
        }

        /// <summary>
        /// Renames the entities based on the entityData
        /// </summary>
        /// <param name="securityToken">The security token</param>
        /// <param name="entityData">The collection of entity data</param>
        /// <param name="locale">The locale</param>
        /// <param name="operationId">The operation id</param>
        /// <returns>The output of the operation</returns>
        public SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult RenameEntities(string securityToken, RenameEntityDataCollection entityData, string locale, out Guid operationId)
        {
            return this.ManageEntityImplementationInstance.RenameEntities(securityToken, entityData, locale, out operationId);
        }

        /// <summary>
        /// Duplicates the entities based on the entityData
        /// </summary>
        /// <param name="securityToken">The security token</param>
        /// <param name="entityData">The collection of entity data</param>
        /// <param name="locale">The locale</param>
        /// <param name="operationId">The operation id</param>
        /// <returns>The output of the operation</returns>
        public SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult DuplicateEntities(string securityToken, DuplicateEntityDataCollection entityData, string locale, out Guid operationId)
        {
            return this.ManageEntityImplementationInstance.DuplicateEntities(securityToken, entityData, locale, out operationId);
        }

        /// <summary>
        /// Gets details of operations on the entities based on the operation id for create operation
        /// </summary>
        /// <param name="operationId">Operation id</param>
        /// <param name="locale">Locale</param>
        /// <param name="status">The status of the operation.</param>
        /// <returns>The output of the operation</returns>
        public SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetCreateEntitiesDetail(Guid operationId, string locale, out SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data.CreateEntityStatus status)
        {
            return this.ManageEntityImplementationInstance.GetCreateEntitiesDetail(operationId, locale, out status);
        }

        /// <summary>
        /// Gets details of operations on the entities based on the operation id for delete operation
        /// </summary>
        /// <param name="operationId">Operation id</param>
        /// <param name="locale">Locale</param>
        /// <param name="status">The status of the operation.</param>
        /// <returns>The output of the operation</returns>
        public SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetDeleteEntitiesDetail(Guid operationId, string locale, out SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data.DeleteEntityStatus status)
        {
            return this.ManageEntityImplementationInstance.GetDeleteEntitiesDetail(operationId, locale, out status);
        }

        /// <summary>
        /// Gets entity data for previously opened query
        /// </summary>
        /// <param name="securityToken">security Token</param>
        /// <param name="queryId">query Id</param>
        /// <param name="skip">skip</param>
        /// <param name="take">take</param>
        /// <param name="locale">locale</param>
        /// <param name="data">data</param>
        /// <returns>result</returns>
        public SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetEntityData(string securityToken, System.Guid queryId, int skip, int take, string locale, out SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data.EntityData data)
        {
            return this.ManageEntitiesContentImplementationInstance.GetEntityData(securityToken, queryId, skip, take, locale, out data);
        }

        /// <summary>
        /// Gets details of operations on the entities based on the operation id for rename operation
        /// </summary>
        /// <param name="operationId">Operation id</param>
        /// <param name="locale">Locale</param>
        /// <param name="status">The status of the operation.</param>
        /// <returns>The output of the operation</returns>
        public SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetRenameEntitiesDetail(Guid operationId, string locale, out SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data.RenameEntityStatus status)
        {
            return this.ManageEntityImplementationInstance.GetRenameEntitiesDetail(operationId, locale, out status);
        }

        /// <summary>
        /// Gets details of operations on the entities based on the operation id for duplicate operation
        /// </summary>
        /// <param name="operationId">Operation id</param>
        /// <param name="locale">Locale</param>
        /// <param name="status">The status of the operation.</param>
        /// <returns>The output of the operation</returns>
        public SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetDuplicateEntitiesDetail(Guid operationId, string locale, out SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data.DuplicateEntityStatus status)
        {
            return this.ManageEntityImplementationInstance.GetDuplicateEntitiesDetail(operationId, locale, out status);
        }

        /// <summary>
        /// Sets data for entities
        /// </summary>
        /// <param name="operationId">The opearation Id</param>
        /// <param name="securityToken">The security token</param>
        /// <param name="entityData">The data of all entities</param>
        /// <param name="locale">The locale</param>
        /// <returns>The output of the operation</returns>
        public SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult SetEntityData(out System.Guid operationId, string securityToken, SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data.EntityDataCollection entityData, string locale)
        {
            return this.ManageEntitiesContentImplementationInstance.SetEntityData(securityToken, entityData, locale, out operationId);
        }

        /// <summary>
        /// Check Base License Out Upfront for all Simulations.
        /// </summary>
        /// <param name="userMessage">Message output if not licensed.</param>
        /// <returns>If automatic time based licensing for basic license is allowed.</returns>
        public bool CheckOutBaseLicense(out string userMessage)
        {
            if (this.simulationManager == null)
            {
                userMessage = "SimulationManager missing";
                return false;
            }

            return licenseCheck.LicBase.CheckOutBaseLicense(IsDevBuild, NoLicenseBypass(), IsScripting, out userMessage);
        }

        /// <summary>
        /// Gets whether the license bypass is switched off by an experimental feature.
        /// </summary>
        /// <returns><c>true</c> if the bypass is switched off.</returns>
        private bool NoLicenseBypass()
        {
            return this.simulationManager.ExperimentalFeatures.IsExperimentalFeatureOn("NoLicenseBypass");
        }

        /// <summary>
        /// This is used by Model Check Out lot check a non CE feature.
        /// </summary>
        /// <param name="prodId">The product id.</param>
        /// <param name="userMessage">Message output if not licensed.</param>
        /// <returns>Whether the feature is licensed.</returns>
        public bool IsFeatureLicensed(Lic.Id prodId, out string userMessage)
        {
            return licenseCheck.LicFeature.IsFeatureLicensedSpecifyThrottle(IsDevBuild, NoLicenseBypass(), prodId, out userMessage, false);
        }

        /// <summary>
        /// This is used by CE Model Check Out.
        /// </summary>
        /// <param name="prodId">The product id.</param>
        /// <param name="userMessage">Message output if not licensed.</param>
        /// <returns>Whether the feature is licensed.</returns>
        public bool IsFeatureLicensedWithThrottle(Lic.Id prodId, out string userMessage)
        {
            return licenseCheck.LicFeature.IsFeatureLicensedSpecifyThrottle(IsDevBuild, NoLicenseBypass(), prodId, out userMessage, true);
        }

        public string Ping(string p)
        {
            EnterGate();

            if (!string.IsNullOrEmpty(p) && !string.Equals(p, "{}", System.StringComparison.OrdinalIgnoreCase))
            {
                JToken o;

                var token = JObject.Parse(p);
                if ((o = token.SelectToken("CheckLicense")) != null)
                {
                    return this.PingCheckLicense((JArray)o);
                }

                if ((o = token.SelectToken("CheckLibraryLicense")) != null)
                {
                    return this.PingCheckLibraryLicense((JArray)o);
                }

                if (token.SelectToken("CheckApplicationMessage") != null)
                {
                    return this.PingCheckApplicationMessage();
                }
            }

            // basic check to determine whether we can hand off this request.
            if (!CheckOutBaseLicense(out var reason))
            {
                LogUtilities.LogWarning("[{0}] Ping - CheckForZaldeLinSoftwareLicense failed: '{1}'", this.SessionId, reason);
                throw new FaultException(new FaultReason(reason), new FaultCode("LicenseError"), reason);
            }

            // return our session id for logging/diagnostics
            return this.jsonUtil.GetJsonString(new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { nameof(this.SessionId), this.SessionId.ToString(CultureInfo.InvariantCulture) } });
        }

        private string PingCheckApplicationMessage()
        {
            // Return application messages to the client
            if (this.simulationManager.ApplicationState.ClientDisconnectionRequested)
            {
                var reason = this.simulationManager.ApplicationState.ClientDisconnectionReason;
                LogUtilities.LogInfo("Disconnection requested for {0} : {1}", this.SessionId, reason);
                throw new FaultException(new FaultReason(reason), new FaultCode("ApplicationState"), reason);
            }

            return "{}";
        }

        private string PingCheckLicense(JArray prodIds)
        {
            return
                this.jsonUtil.GetJsonString(
                    (from pid in prodIds select (int)pid).ToDictionary(
                    a => a.ToString(CultureInfo.InvariantCulture),
                    a => this.IsFeatureLicensed((Lic.Id)a, out string reason) ? string.Empty : reason,
                    StringComparer.OrdinalIgnoreCase));
        }

        private string PingCheckLibraryLicense(JArray libraryNames)
        {
            var response = 
                (from libName in libraryNames select (string)libName).ToDictionary(
                    libName => libName,
                    a => LibManager.LibraryInBreach(a, this, out string reason) == Lic.Id.Invalid ? string.Empty : reason,
                    StringComparer.OrdinalIgnoreCase);

            return this.jsonUtil.GetJsonString(response);
        }

        public string Diagnostics(string options)
        {
            EnterGate();

            string[] input = (options ?? string.Empty).Split('|');
            switch (input[0])
            {
                case "InitializeForTestHarness":
                    return this.InitializeForTestHarness();

                case "InitializeForScripting":
                    return this.InitializeForScripting(input);

                case "InitializeForTestHarnessForStartup":
                    return this.InitializeForTestHarnessForStartup();

                case "TestHarnessModeComplete":
                    return this.TestHarnessModeComplete();

                default:
                    LogUtilities.LogInfo("Unknown diagnostics option: '{0}'", options ?? string.Empty);
                    break;
            }

            return null;
        }

        private string InitializeForTestHarness()
        {
            LogUtilities.LogInfo(nameof(this.InitializeForTestHarness));

            //additionally inform engine we are in test harness, so to ignore app disconnection
            this.simulationManager.InTestHarness = true;

            this.InApiMode = true;

            this.licenseCheck.LicInfoShared.Bypass = true;
            LogUtilities.DiagLicensing.LogInfo($"License Bypass: {licenseCheck.LicInfoShared.Bypass.ToString()}");
            return string.Empty;
        }

        private string InitializeForScripting(string[] keys)
        {
            LogUtilities.LogInfo(nameof(this.InitializeForScripting));

            if (keys.Length > 1)
            {
                // This property is null or a serialized ApiOptions Json object with the options
                // requested for this session (which will be for just this session).
                var apiOptions = System.Text.Json.JsonSerializer.Deserialize<SimCentral.Scripting.Interface.ApiOptions>(keys[1]);
                this.scriptingApiOptions = apiOptions;
            }
            else
            {
                this.scriptingApiOptions = null;
            }

            this.IsScripting = true;
            this.InApiMode = true;
            this.licenseCheck.LicInfoShared.Bypass = false;

            var clientAppName = this.ScriptingClientAppName;
            if (!string.IsNullOrEmpty(clientAppName))
            { 
                LogUtilities.LogInfo($"Scripting ClientApp: '{clientAppName}'");
            }

            LogUtilities.DiagLicensing.LogInfo($"License Bypass: {licenseCheck.LicInfoShared.Bypass.ToString()}");

            return string.Empty;
        }

        private string InitializeForTestHarnessForStartup()
        {
            LogUtilities.LogInfo(nameof(this.InitializeForTestHarnessForStartup));

            // additionally inform engine we are in test harness, so to ignore app disconnection
            this.simulationManager.InTestHarness = true;

            this.InApiMode = true;

            this.licenseCheck.LicInfoShared.Bypass = true;
            LogUtilities.DiagLicensing.LogInfo($"License Bypass: {licenseCheck.LicInfoShared.Bypass.ToString()}");
            this.licenseCheck.LicInfoShared.BypassUntilData = true;

            return string.Empty;
        }

        private string TestHarnessModeComplete()
        {
            if (this.licenseCheck.LicInfoShared.BypassUntilData)
            {
                LogUtilities.LogInfo(nameof(this.TestHarnessModeComplete));

                // perform normal function
                this.licenseCheck.LicInfoShared.Bypass = false;
                LogUtilities.DiagLicensing.LogInfo($"License Bypass: {licenseCheck.LicInfoShared.Bypass.ToString()}");
                this.licenseCheck.LicInfoShared.BypassUntilData = false;
            }

            return string.Empty;
        }

        private class Communication : ICommunication
        {
            public void SendUpdate(WorkInProgress work)
            {
                SimSession.SendUpdate(work);
            }

            public void SendDeltaUpdate(WorkInProgress work)
            {
                SimSession.SendDeltaUpdate(work);
            }

            public void NotifyClients(object sender, UnitOfWorkMsg work)
            {
                SimSession.NotifyClients(sender, work);
            }

            public void NotifyClient(int sessionId, object sender, UnitOfWorkMsg work)
            {
                SimSession.NotifyClient(sessionId, sender, work);
            }
        }

        private delegate void CallbackEventHandler(object sender, UnitOfWorkMsg work, int? sessionIdOnly);
    }
}
