using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

using Ixvoto.RuleEngine.RulesFramework;
using Ixvoto.Utilities;
using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Saving;
using Ixvoto.Utilities.Tasks;
using Ixvoto.Utilities.Tracked;
using Ixvoto.Utilities.Utilities;

using JetBrains.Annotations;

using NewCode;
using NewCode.Parameters;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.LibraryManagement.Repository;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Groups;
using SimCentral.Server.SimulationBuilding.Engineering.Historian;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Repository;

using LibraryItemMsgVisitor = SimCentral.Server.LibraryManagement.Engineering.Visitors.AssembleChildItemMsgVisitor;
using Simulation = NewCode.Simulation;
using ModelKernel = NewCode.ModelKernel;
using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;
using Flowsheet = NewCode.Flowsheet;

namespace SimCentral.Server.SimulationBuilding.Managers
{
	/// <summary>
	/// Class for simulation and library management(Server side Class).
	/// </summary>
	[Export(typeof(ISimulationManager))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class SimManager : ISimulationManager, IServerManagers, ICommonManagers
	{
		/// <summary>
		/// Specifies export format for the simulations.
		/// </summary>
		public enum ExportFormat
		{
			/// <summary> Save simulation document in Xml format. </summary>
			Xml,

			/// <summary> Save simulation document as simx (Compressed xml format). </summary>
			Simx
		}

		public const string UserCommandsLogName = "User Commands";

		private const string NoGroup = "No Group";

		private static int nextObjectId;
		private readonly int objectId;

		private readonly IRepositoryEnvironment environment;
		private ISimulationRepository simulationRepository;
		private readonly IList<IBackgroundSession> backgroundSessions;

		private static Action envReported = ReportEnvironment;
		private static bool enableUserCommandsLogWindow = GetEnableUserCommandsWindow();
		public static IList<WeakReference<ISimulation>> WeakSims { get; } = new List<WeakReference<ISimulation>>();

		/// <summary>
		/// Gets or sets the in memory simulations together with the sessions they are opened in.
		/// </summary>
		public IList<Tuple<ISimulationInternal, IList<int>>> Simulations { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether saving is queued asynchronously.
		/// </summary>
		public bool UseAsyncSave { get; set; }

		/// <summary>
		/// Gets the simulation properties repository.
		/// </summary>
		public ISimulationPropertiesRepository SimulationPropertiesRepository { get; private set; }

		/// <summary>
		/// Gets or sets the simulation repository. Setting a new repository also takes over its properties repository.
		/// </summary>
		public ISimulationRepository SimulationRepository
		{
			get => simulationRepository;
			set
			{
				if (simulationRepository != value)
				{
					simulationRepository = value;
					SimulationPropertiesRepository = simulationRepository.SimulationPropertiesRepository;
				}
			}
		}

		/// <summary>
		/// Gets the simulation loader.
		/// </summary>
		public SimulationLoader SimulationLoader => simulationLoader.Value;

		/// <summary>
		/// Gets the application state.
		/// </summary>
		public IApplicationState ApplicationState { get; private set; }

		/// <summary>
		/// Gets the naming rule factory.
		/// </summary>
		public INamingRuleFactory NamingRuleFactory { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="SimManager"/> class.
		/// Private constructor used for testing.
		/// </summary>
		[GeneratedCode("Exclude from Code Metrics Calculation - Method Class Coupling > 20.  Justification: Cannot simplify without simplifying SimulationLoader, which has architectural limitations. Would be addressed in Add-In framework","0.0.0.0")]
		public SimManager()
		{
			Simulations = new MonitoredCollection<Tuple<ISimulationInternal, IList<int>>>("SimulationCount");
			simulationLoader = new Lazy<SimulationLoader>(
				() => new SimulationLoader(
				    new SimulationMetadataXPathReader(),
					new SimulationLibraryLoader(),
					new SimulationTreeBuilder(),
					new SlatesLoader(),
					new SnapshotsLoader(),
					new HistoryLoader(),
					new ScenarioLoader(),
					new ConnectionModelLoader(),
					new OptimizationSetLoader(),
					new TagCollectionLoader(),
					this,
					DependencyContainer.ServiceProvider.GetService<IUomManager>(DependencyContainer.ServiceProvider.Instance),
					new OpenSpecSetsLoader(),
				    new CaseStudyLoader()
				    ));

			SimulationReferenceSupport.UpdateReferenceHandler = UpdateTypeReference;
			SimulationReferenceSupport.IsFluidUsedInSimulationHandler = IsFluidUsedInSimulation;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="SimManager"/> class.
        /// </summary>
        /// <param name="environment">Environment to get the directories and application configuration.</param>
        /// <param name="simRepository">Simulation Repository to store the simulation.</param>
        /// <param name="taskFactory">Task factory.</param>
        /// <param name="ffTaskFactory">Fire and forget task factory.</param>
        /// <param name="experimentalFeatures">Indicates whether it is using experimental features or not.</param>
        /// <param name="diagnosticsFlags">Indicates whether it is using diagnostics flags or not.</param>
        /// <param name="applicationState">Application state object.</param>
        /// <param name="backgroundSessions">List of background sessions.</param>
        /// <param name="namingRuleFactory">Naming rule validation factory.</param>
		[ImportingConstructor]
		public SimManager(
			IRepositoryEnvironment environment,
			ISimulationRepository simRepository,
			ITrackedTaskFactory taskFactory,
			IFFTrackedTaskFactory ffTaskFactory,
			IExperimentalFeatures experimentalFeatures,
			IDiagnosticsFlags diagnosticsFlags,
			IApplicationState applicationState,
			[ImportMany] IEnumerable<IBackgroundSession> backgroundSessions,
			INamingRuleFactory namingRuleFactory)
			: this()
		{
			objectId = ++nextObjectId;
			LogUtilities.LogMilestone("//Conn SimManager constructed.");

			this.environment = environment;
			this.simulationRepository = simRepository;
			TrackedTaskFactory = taskFactory;
			TrackedFFTaskFactory = ffTaskFactory;
			NamingRuleFactory = namingRuleFactory;
			ExperimentalFeatures = experimentalFeatures;
			DiagnosticsFlags = diagnosticsFlags;
			SimulationPropertiesRepository = simRepository.SimulationPropertiesRepository;
			UseAsyncSave = true;
			this.ApplicationState = applicationState;
			this.backgroundSessions = backgroundSessions.ToList();

			Initialize();
			envReported();
		}

		/// <summary>
		/// Logs the environment report once.
		/// </summary>
		private static void ReportEnvironment()
		{
            envReported = () => { };

		    var reporterOutput = GetDotNetVersionReporterOutput();
            if (string.IsNullOrEmpty(reporterOutput)) return;
            LogUtilities.WriteLine(reporterOutput);
		}

        private static string GetDotNetVersionReporterOutput()
        {
            string output;
            try
            {
                output = ProcessSupport.RunProcessReturnStdOut("DotNetVersionReporter.exe", "");
            }
            catch (Win32Exception)
            {
                output = string.Empty;
            }

            return output;
        }

        private static bool GetEnableUserCommandsWindow()
        {
            // Set default to true
            const string userCommandLogWindowKey = "EnableUserCommandLogWindow";
            var appSettingsValue = ConfigurationManager.AppSettings[userCommandLogWindowKey] ?? "true";

            // if found in app.config, apply it wherever the user intends.
            return string.Equals(appSettingsValue, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Force the user commands window to stay up during tests even
        /// though the original value from app.config is "false."
        /// </summary>
        /// <param name="enable">Whether the user commands log window is enabled.</param>
        internal static void SetUserCommandsLogWindowForTest(bool enable)
        {
            enableUserCommandsLogWindow = enable;
        }

        /// <summary>
        /// Returns a hash code.  This is usually seen in log files when the composition container singletons are generated.
        /// </summary>
        /// <returns>Returns a hash code.</returns>
        public override int GetHashCode()
		{
			return objectId;
		}

		/// <summary>
		/// Initializes background sessions.
		/// </summary>
		public void Initialize()
		{
			SimulationPropertiesRepository?.Initialize(SimulationRepository, environment);
			foreach (var session in backgroundSessions)
			{
				session.Initialize();
			}
		}

		public bool CloseSimulationManager(int sessionId)
		{
			var ret = CloseSimulations(sessionId);
			if (ret)
			{
				LogUtilities.LogMilestone("//Conn [{0}] SimManager: All sessions closed.  Closing background sessions", sessionId);

				CloseBackgroundSessions();
			}

			LogUtilities.LogMilestone("//Conn [{0}] SimManager: Disconnect session from SimManager", sessionId);

			return ret;
		}

		/// <summary>
		/// Closes the background sessions.
		/// </summary>
		private void CloseBackgroundSessions()
		{
			foreach (var session in backgroundSessions)
			{
				session.Dispose();
			}

			backgroundSessions.Clear();
		}

		private bool CloseSimulations(int sessionId)
		{
			LogUtilities.LogDebug<int>("//Conn [{0}] SimManager - CloseSimulations", sessionId);

			var isOkToShutDown = true;
			var i = 0;
			while (i < Simulations.Count)
			{
				var t = Simulations[i];
				if (t.Item2.Contains(sessionId))
				{
					if (t.Item2.Count > 1)
					{
						t.Item2.Remove(sessionId);
						i++;
						LogUtilities.LogDebug("//Conn SimManager - CloseSimulations - Other sessions exist");
					}
					else
					{
						LogUtilities.LogDebug("//Conn SimManager - CloseSimulations - No other sessions.  RemoveSimulationFromSession");
						RemoveSimulationFromSession(t);
					}
				}
				else
				{
					i++;
				}

				//If there are still sims, there are other sessions, so we should not shutdown yet.
				if (t.Item2.Count > 0)
				{
					isOkToShutDown = false;
				}
			}

			if (isOkToShutDown)
			{
				var settingValue = ConfigurationManager.AppSettings["ServerAutoShutdownOnDisconnectWhenNoSimsOpen"] ?? "yes";
				if (string.Equals(settingValue, "yes", StringComparison.OrdinalIgnoreCase)) 
				{
					Shutdown();
				}
				else
				{
					LogUtilities.LogDebug("ServerAutoShutdownOnDisconnectWhenNoSimsOpen disabled");
				}
			}

			return isOkToShutDown;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the test harness is in use.
		/// </summary>
		public bool InTestHarness { get; set; }

		/// <summary>
		/// Gets a value indicating whether we are in debug or unit tests.
		/// </summary>
		public bool IsTesting => EnvironmentContext.IsUnitTesting || InTestHarness;

		/// <summary>
		/// Removes the simulation from the session.
		/// </summary>
		/// <param name="t">The simulation and its sessions.</param>
		private void RemoveSimulationFromSession(Tuple<ISimulationInternal, IList<int>> t)
		{
			LogUtilities.LogDebug("//Conn SimManager RemoveSimulationFromSession");

			var sim = t.Item1;
			sim?.PreDelete();

			if (Simulations.Count <= 0) return;
			if (sim != null)
			{
				SimSessionIDataMediator.OnSimulationClosed(this, sim.Name);
				//important to close the async save task and make async save stop
				sim.CloseAsyncSaveTask();
			}

			try
			{
				RemoveSimulationAndSession(t);
			}
			catch (Exception ex)
			{
				LogUtilities.LogError(ex.Message);
				// we'll just log this and continue
			}
		}

		private void RemoveSimulationAndSession(Tuple<ISimulationInternal, IList<int>> t)
		{
			LogUtilities.LogDebug("//Conn SimManager RemoveSimulationAndSession");

			Simulations.Remove(t);
			t.Item2.Clear();
		}

		/// <summary>
		/// Shuts down the heavy weight time consuming services.
		/// Static Order Important.
		/// </summary>
		public void Shutdown()
		{
			LogUtilities.LogDebug("//Conn SimManager - Shutdown");

			try
			{
				Simulations = new List<Tuple<ISimulationInternal, IList<int>>>();

				var eventName = ConfigurationManager.AppSettings["ServerShutdownEventName"];
				eventName = eventName != null ? Environment.ExpandEnvironmentVariables(eventName) : @"NGS_SimMgmtService_ShutdownEvent";

				// doing a set on a non existing event throws an exception
				using (var setEvent = EventWaitHandle.OpenExisting(eventName))
				{
					setEvent.Set();
				}
			}
			catch (WaitHandleCannotBeOpenedException)
			{
				// there may be no named event so there is nothing to set
			}
		}

		/// <summary>
		/// Gets the list of all the simulations in the simulation repository directory in the form of metadata.
		/// Simulation is not loaded Here.
		/// </summary>
		/// <returns> Array of Simulation properties.</returns>
		public ISimulationProperties[] GetSimulationsOnDisk()
		{
			return SimulationPropertiesRepository.All.ToArray();
		}

		/// <summary>
		/// Closes the simulation if the number of session attached is zero.
		/// </summary>
		/// <param name="sessionId">Session ID.</param>
		/// <param name="simulation">Simulation instance.</param>
		/// <returns>Returns a boolean indicating if the simulation is closed.</returns>
		public bool CloseSimulation(int sessionId, ISimulation simulation)
		{
			LogUtilities.LogDebug<int>("//Conn [{0}] SimManager - CloseSimulation", sessionId);

			//selects the  tuple with the simulation and list of sessions it belongs to , from the list of simulations
			var t = Simulations.FirstOrDefault(a => a.Item1 == simulation);
			if (t == null)
				LogUtilities.LogDebug<int>("//Conn [{0}] SimManager - CloseSimulation -- no sim", sessionId);

			((ISimulationInternal)simulation)?.TasksMonitor.Wait(60000);

			bool rem = true;
			if (t != null)
			{
				if (sessionId > 0)
				{
					//remove the specified session if the caller has specified one
					rem = t.Item2.Remove(sessionId);
				}
				else
				{
					//otherwise close trigger to close all sessions for the simulation
					t.Item2.Clear();
				}
			}

			if (!rem)
				return false;

			if (t != null && t.Item2.Count > 0)
			{
				LogUtilities.LogDebug<int>("//Conn [{0}] SimManager - CloseSimulation - Other sessions exist", sessionId);
				return false;
			}

			LogUtilities.LogDebug<int>("//Conn [{0}] SimManager - CloseSimulation - Closing", sessionId);

			// Close the sim from within
			simulation?.PreDelete();

			if (simulation != null)
			{
				SimSessionIDataMediator.OnSimulationClosed(this, simulation.Name);
			}

			// we remove this simulation now since the last user has closed it.
			if (t != null)
			{
				RemoveSimulationAndSession(t);
			}

			return true;
		}

		/// <summary>
		/// Closes the simulation for the session id and simulation name.
		/// </summary>
		/// <param name="sessionId">Session ID.</param>
		/// <param name="name">Name of the simulation.</param>
		public void CloseSimulation(int sessionId, string name)
		{
			LogUtilities.LogDebug<int, string>("//Conn [{0}] SimManager - CloseSimulation - {1}", sessionId, name);

			var simulation = FindSimulation(name);

			CloseSimulation(sessionId, simulation);

			// cleans the stack so the simulation can be closed
            if (simulation != null)
            {
                ((ISimulationInternal)simulation).Close(sessionId);
            }			
		}

		/// <summary>
		/// Determines whether the simulation manager contains the simulation in simulation repository directory.
		/// Note: This method finds Simulation on the basis of name comparison.
		/// </summary>
		/// <param name="name">Simulation Name.</param>
		/// <returns>
		/// Returns a boolean indicating if the simulation with the given name exists.
		/// </returns>
		public bool HasSimulation(string name)
		{
			return SimulationPropertiesRepository.All.FirstOrDefault(item => item.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) != null;
		}

		/// <summary>
		/// Finds the simulation.
		/// </summary>
		/// <param name="simName">Name of the simulation.</param>
		/// <returns>Simulation corresponding to the simulation name.</returns>
		public ISimulation FindSimulation(string simName)
		{
			ISimulation result = null;
			foreach (var t in Simulations)
			{
				if (!string.Equals(t.Item1.Name, simName, StringComparison.OrdinalIgnoreCase))
					continue;
				result = (ISimulation)t.Item1;
				break;
			}

			return result;
		}

        /// <summary>
        /// Finds the simulation in the session.
        /// </summary>
        /// <param name="simName">Name of the simulation.</param>
        /// <param name="sessionId">Session ID.</param>
        /// <returns>The <see cref="ISimulation"/>.</returns>
        public ISimulation FindSimulationInSession(string simName, int sessionId)
		{
			foreach (var t in Simulations)
			{
				if (string.Equals(t.Item1.Name, simName, StringComparison.OrdinalIgnoreCase) && t.Item2.Contains(sessionId))
					return (ISimulation)t.Item1;
			}

			return null;
		}

		/// <summary>
		/// Finds the simulation.
		/// </summary>
		/// <param name="handle">The simulation Key.</param>
		/// <returns>Simulation corresponding to the simulation key.</returns>
		public ISimulation FindSimulation(long handle)
		{
			foreach (var t in Simulations)
			{
				if (t.Item1.ObjectId == handle) return (ISimulation)t.Item1;
			}

			return null;
		}

		/// <summary>
		/// Associates the session with the simulation for closing management purpose.
		/// </summary>
		/// <param name="session">Session ID.</param>
		/// <param name="simulation">Simulation instance.</param>
		public void AddSessionToSimulationSession(int session, ISimulation simulation)
		{
			foreach (var t in Simulations.Where(t => t.Item1 == simulation))
			{
				if (!t.Item2.Contains(session))
				{
					t.Item2.Add(session);
				}

				return;
			}

			Simulations.Add(new Tuple<ISimulationInternal, IList<int>>((ISimulationInternal)simulation, new MonitoredCollection<int>("SessionCount") { session }));
			AddToWeakRefList(simulation);
		}

		private static void AddToWeakRefList(ISimulation simulation)
		{
			lock (WeakSims)
			{
				WeakReference<ISimulation> wr = null;
				simulation.WriteToWeakReference(ref wr);
				WeakSims.Add(wr);
			}
		}

		/// <summary>
		/// Creates a new simulation or returns the existing simulation.
		/// </summary>
		/// <param name="sessionId">Session ID.</param>
		/// <param name="creator">Creator name.</param>
		/// <param name="simulation">Existing simulation probably returned by this method or a new Simulation created by this method.</param>
		/// <returns>Returns <see cref="Task"/> indicating if the simulation is now saved.</returns>
		[MustUseReturnValue]
		public Task<Saved> CreateSimulation(int sessionId, string creator, out ISimulation simulation)
		{
			return CreateSimulation(sessionId, creator, null, out simulation);
		}

		[MustUseReturnValue]
		public Task<Saved> CreateSimulation(int sessionId, string creator, string templateId, out ISimulation simulation)
		{
			Task<Saved> saveTask = null;
			lock (simulationLock)
			{
				var name = SimulationRepository.GetNextSimName();
				simulation = FindSimulation(name);
				if (simulation == null)
				{
					var templatedSimGen = DependencyContainer.ServiceProvider.GetService<ITemplatedSimulationGenerator>(DependencyContainer.ServiceProvider.Instance);
					simulation = templatedSimGen.CreateSimulation(creator, templateId, name) as ISimulation;
					if (simulation == null)
						throw new NullReferenceException();

					// We aren't loading a simulation, the user is making a "new" simulation, so assign an empty task
					simulation.Ready = AnalyzeAndSolveResult.CompletedTask;

					saveTask = ((ISimulationInternal)simulation).Save(true);
					SimulationPropertiesRepository.Add(SimulationRepositoryUtility.GetMetadata(simulation));
				}

				simulation.SimulationDynamic.ClockEnable();

				AddSessionToSimulationSession(sessionId, simulation);
			}

			return saveTask ?? Task.FromResult(Saved.No);
		}

		/// <summary>
		/// Deletes the simulation when it's not opened in any session or opened by the same session.
		/// </summary>
		/// <param name="sessionId">Session ID.</param>
		/// <param name="name">Simulation Name.</param>
		public void DeleteSimulation(int sessionId, string name)
		{
			var t = Simulations.FirstOrDefault(t1 => t1.Item1.Name == name);
			if (t != null)
			{
				if (t.Item2.Count == 1 && t.Item2.Contains(sessionId) || t.Item2.Count == 0)
				{
					t.Item1.Close(sessionId);
					DeleteFromSimRepository(name);
				}
			}
			else
			{
				DeleteFromSimRepository(name);
			}
		}

		public bool IsSimulationOpenedInAnotherSession(int sessionId, string name)
		{
			var t = Simulations.FirstOrDefault(t1 => t1.Item1.Name == name);
			if (t == null)
				return false;
			return (t.Item2.Count != 1 || !t.Item2.Contains(sessionId)) && t.Item2.Count != 0;
		}

		private void DeleteFromSimRepository(string simName)
		{
			try
			{
				SimulationRepository.Delete(simName);
				SimulationPropertiesRepository?.Delete(simName);
			}
			catch (IOException ex)
			{
				//Report the error and swallow it, its too late to fail for this client
				LogUtilities.LogError(ex, "Fail to delete a simulation on hard drive.");
			}
		}

		/// <summary>
		/// Fetched the dependent items for the simulation.
		/// </summary>
		/// <param name="nameKey">Name of the simulation.</param>
		/// <param name="cleanItems">An out parameter containing list of item messages.</param>
		/// <param name="work">Unit of work message.</param>
		public void FetchSimulation(NameKey nameKey, List<ItemMsg> cleanItems, UnitOfWorkMsg work)
		{
			if (string.IsNullOrEmpty(nameKey.OriginalKey))
			{
				FetchSimulations(cleanItems, work);
				return;
			}

			var sim = FindSimulation(nameKey.FirstName);
			if (sim == null) return;
			lock (((ISimulationInternal)sim).SimulationLock.MainSimSync)
			{
				if (!((ISimObject)sim).PrimaryKeyDictionary.TryGetValueFromName(nameKey, out var simObj))
				{
					throw new ArgumentException(StringUtilities.FormatWith(
						"SimulationFile.CompileSim - PrimaryKey '{0}' not found",
						nameKey.OriginalKey));
				}

				work.TopObjectId = simObj.TopObject.ObjectId;
				work.ObjectId = simObj.ObjectId;
				work.ItemType = simObj.ItemTypeString;

				CompileAndAnalyzeSimObject(cleanItems, simObj);
			}
		}

		/// <summary>
		/// Retrieves all simulations from Repository.
		/// </summary>
		/// <param name="cleanItems">An out parameter containing list of item messages.</param>
		/// <param name="work">Unit of work message.</param>
		private void FetchSimulations(List<ItemMsg> cleanItems, UnitOfWorkMsg work)
		{
			Assemble(cleanItems);
			work.ItemType = "Simulations";
			work.CleanItems = cleanItems.ToArray();
		}

		public static void CompileAndAnalyzeSimObject(List<ItemMsg> cleanItems, ISimObject simObject)
		{
			if (simObject is LmModelBase)
			{
				LibraryItemMsgVisitor.AssembleItems(simObject, cleanItems);
			}
			else if (simObject is Library)
			{
				LibraryItemMsgVisitor.AssembleItems(simObject, cleanItems);
			}
			else if (simObject is FluidType)
			{
				LibraryItemMsgVisitor.AssembleItems(simObject, cleanItems);
			}
			else if (simObject is ICurveType)
			{
				LibraryItemMsgVisitor.AssembleItems(simObject, cleanItems);
			}
			else if (simObject is ICutSetType)
			{
				LibraryItemMsgVisitor.AssembleItems(simObject, cleanItems);
			}
			else if (simObject is IAssayType)
			{
				LibraryItemMsgVisitor.AssembleItems(simObject, cleanItems);
			}
			else if (simObject is IBlend)
			{
				LibraryItemMsgVisitor.AssembleItems(simObject, cleanItems);
			}
			else if (!simObject.IsLibraryNameSpace)
			{
				AssembleChildItemMsgVisitor.AssembleItems(simObject, cleanItems);
			}
		}

		/// <summary>
		/// Fetches the simulation object from the simulation referenced by name.
		/// </summary>
		/// <param name="handleKey">The hash of Simulation name and class name.</param>
		/// <param name="cleanItems">An out parameter containing list of item messages.</param>
		/// <param name="work">Unit of work message.</param>
		/// <param name="sessionId">Session ID.</param>
		public void FetchSimulation(HandleKey handleKey, List<ItemMsg> cleanItems, UnitOfWorkMsg work, int sessionId)
		{
			var sim = FindSimulation(handleKey.TopHandle);
			if (sim == null)
				return;
			lock (((ISimulationInternal)sim).SimulationLock.MainSimSync)
			{
				GetSimObjectFromHandleKey(handleKey);
				var request = handleKey.SimObject;
				if (request == null) return;
				NotifyUndoRedoToolTips(request, sessionId);

				if (request is Simulation)
				{
					// We need a simulation namekey only (without flowsheet, library or Models) so that client apps trigger right message
					// when sim is reopened.
					work.NameKey = sim.Name;
				}
				else if (request is Flowsheet)
				{
					// We need a flowsheet namekey only (without Library or Models) so that client apps trigger right message
					// when sim is reopened.
					work.NameKey = sim.Name + "." + sim.MainFlowsheet.Name;
				}
				else if (request is Library)
				{
					work.NameKey = sim.Name + "." + request.Name;
				}
				else
				{
					work.NameKey = ((NameKey)request.PrimaryKey).OriginalKey;
				}

				work.ItemType = request.ItemTypeString;
				work.OwnersId = request.FindOwners();

				CompileAndAnalyzeSimObject(cleanItems, request);
			}
		}

		private void NotifyUndoRedoToolTips(ISimObject simObject, int sessionId)
		{
			if (simObject is ISimulation sim && IsSimulationOpenedInAnotherSession(sessionId, sim.Name))
			{
				sim.NotifySimulationUndoRedoUpdates();
			}
		}

		public HandleKey GetNewHandleKey(string space, long topKey, long key)
		{
			var handle = new HandleKey(space, topKey, key);
			if (space == NamespaceKey.NamespacePrefix.Sim && topKey != 0 && key != 0)
			{
				GetSimObjectFromHandleKey(handle);
			}

			return handle;
		}

		public void RegisterSimSession(int sessionId, ISimSessionInternal simSession)
		{
			simSessions[sessionId] = simSession;
		}

		public void UnregisterSimSession(int sessionId)
		{
			simSessions.Remove(sessionId);
		}

		/// <summary>
		/// Gets simulation session with session id else gets the default simulation session.
		/// This maintains ability to run tests that don't use a SessionID.
		/// </summary>
		/// <param name="sessionId">Session Id</param>
		/// <returns><see cref="ISimSessionInternal"/></returns>
		public ISimSessionInternal GetSimSession(int sessionId)
		{
			return simSessions.TryGetValue(sessionId, out var simSession) ? simSession : SimSession;
		}

		/// <summary>
		/// Returns a read only collection of all registered simulation session.
		/// </summary>
		/// <returns>The registered simulation sessions.</returns>
		public IReadOnlyCollection<ISimSessionInternal> GetSimSessions()
		{
			return simSessions.Values.ToList().AsReadOnly();
		}

        /// <summary>
        /// Gets the tracked task factory for background work.
        /// </summary>
        public ITrackedTaskFactory TrackedTaskFactory { get; }

        /// <summary>
        /// Gets the fire and forget tracked task factory.
        /// </summary>
        public ITrackedTaskFactory TrackedFFTaskFactory { get; }

        /// <summary>
        /// Object wrapping for experimental features toggling.
        /// </summary>
        public IExperimentalFeatures ExperimentalFeatures { get; }

        /// <summary>
        /// Object wrapping for diagnostics flags toggling.
        /// </summary>
        public IDiagnosticsFlags DiagnosticsFlags { get; }

        /// <summary>
        /// Gets or sets the communication object for the default session.
        /// </summary>
        public ICommunication Communication { get; set; }

        /// <summary>
        /// Gets or sets the simulation session internal.
        /// </summary>
        public ISimSessionInternal SimSession { get; set; }

        private readonly Dictionary<int, ISimSessionInternal> simSessions = new Dictionary<int, ISimSessionInternal>();
		private readonly Lazy<SimulationLoader> simulationLoader;
		private readonly object simulationLock = new object();

		private void GetSimObjectFromHandleKey(HandleKey handle)
		{
			if (handle.SimObject == null)
			{
				var simObj = GetSimulationObject(handle.TopHandle, handle.Handle);
				if (simObj != null)
				{
					handle.SimObject = simObj;
				}
			}
		}

		public ISimObject GetSimulationObject(long key1, long key2)
		{
			ISimObject simObject = null;
			if (!(FindSimulation(key1)?.PrimaryKeyDictionary.TryGetValueFromHandle(key2, out simObject) ?? false))
			{
				return null;
			}

			return simObject;
		}

		private const string ModelLibraryElementsPath = "./x:FlowSheet/x:Models/x:Model/x:Library";
		private const string ModelLibraryElementsItemPath = "./x:FlowSheet/x:Models/x:Model/x:Parameters/x:Parameter/x:Value";
		private const string ExtensionModelsLibraryElementsPath = "./x:FlowSheet/x:Models/x:Model/x:ExtensionModels/x:ExtensionModel/x:Library";

		#region Wrappers for SimulationManager

		/// <summary>
		/// Gets the simulation.
		/// </summary>
		/// <param name="name">Simulation Name.</param>
		/// <returns>A message describing the in memory simulation, or null.</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "False positive on null checking of name in the same method.")]
		public SimulationMsg GetSimulation(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException(nameof(name), @"Name of Simulation must not be null or empty");
			}

			var sim = FindSimulation(name);
			if (sim != null)
			{
				return new SimulationMsg
				{
					Name = sim.Name,
					ObjectId = sim.ObjectId
				};
			}

			return null;
		}

		/// <summary>
		/// Moves a simulation from one file location to another.
		/// If there are scenario results for closed simulation it doesn't get newly updated scenario results unless we perform joinsim/clean and save.
		/// </summary>
		/// <param name="sessionId">Session ID associated with the client request.</param>
		/// <param name="oldName">Old Name.</param>
		/// <param name="newName">New Name.</param>
		/// <returns>A task indicating if the simulation files have been updated.</returns>
		[MustUseReturnValue]
		public Task<Saved> MoveSimulation(int sessionId, string oldName, string newName)
		{
			if (string.IsNullOrWhiteSpace(newName))
			{
				throw new ArgumentNullException(nameof(newName));
			}

			newName = newName.Trim();

			// if name is in casewise same then do nothing.
			if (oldName.Equals(newName, StringComparison.Ordinal))
			{
				return Task.FromResult(Saved.No);
			}

			//if if is some other name, then compare with all sims ignoring the case. If found throw exception
			if (!oldName.Equals(newName, StringComparison.OrdinalIgnoreCase))
			{
				ValidateForExistingSimName(newName);
				ValidateForSimNameLength(newName);
			}

			var sim = FindSimulation(oldName);
			// OpenSimulation sets sim.NewName = oldName as default, but we need to set it to the new name here:
			var closeSimAfter = sim != null;
			if (!closeSimAfter)
			{
				sim = OpenSimulationAsync(sessionId, oldName);
			}

			sim.NewName = newName;
			RenameChildrenInSimLib(oldName, newName, sim);

			// Update it in Repository
			SimulationRepository.Delete(sim.Name);

			sim.Name = newName;
			UpdateRevisionForChildrenInSimSpecificLibrary(sim);
			RefreshVariablePrimaryKeysForPlotsOnRenamingSimulation(sim);

			sim.UpdateOnSimRename(oldName);

			var result = ((ISimulationInternal)sim).Save(true);
			SimulationPropertiesRepository.Move(oldName, newName);

			if (!closeSimAfter) CloseSimulation(sessionId, sim);

			return result;
		}

		public void UpdateRevisionForChildrenInSimSpecificLibrary(ISimulation simulation)
		{
			var simLib = simulation.Libraries.First();
			foreach (var c in simLib.Children)
			{
				c.Revision++;
			}
		}

		private static void RefreshVariablePrimaryKeysForPlotsOnRenamingSimulation(ISimulation simulation)
		{
		}

		/// <summary>
		/// Iterates over each sim object in Simulation Spc lib to rename the dependent children . CFT types are not a part of Spc lib.
		/// </summary>
		/// <param name="oldName">Old Simulation Name.</param>
		/// <param name="newName">New simulation Name.</param>
		/// <param name="simulation">Simulation.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private void RenameChildrenInSimLib(string oldName, string newName, ISimulation simulation)
		{
			var lmSimLib = simulation.GetLibrary("Models");

			var wip = new WorkInProgress();

			foreach (var simObject in lmSimLib.Children)
			{
				if (simObject is LmModelBase modelType)
				{
					modelType.RenameSubmodelModelType(oldName, newName, wip);
					modelType.RenameFluidTypeParameter(oldName, newName, wip);
					modelType.RenameCurveTypeParameter(oldName, newName, wip);
					modelType.RenameModelTypeParameter(oldName, newName, wip);
				}
				else if (simObject is FluidType fluidType)
				{
					fluidType.UpdateNameReferencesForSimSpecificFluidType();
				}
				else if (simObject is ICurveType curveType)
				{
					curveType.UpdateNameReferencesForSimSpecificCurveType();
				}
			}

			Communication.SendUpdate(wip);

		}

		/// <summary>
		/// Validates the new sim name against existing sim file, existing lib names and existing library files.
		/// </summary>
		/// <param name="newName">model name.</param>
		public void ValidateForExistingSimName(string newName)
		{
			if (FindSimulation(newName) != null
				|| LibManager.LibFilesAccessor.ContainsKey(newName)
				|| newName.Equals("Shapes", StringComparison.OrdinalIgnoreCase) // don't allow a sim to be named like the shapes library, it fails at reload
				|| newName.Equals("References", StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException(StringUtilities.FormatWith("There is already a library or simulation with the name {0}. Please select another name.", newName), nameof(newName));
			}

			var simPath = Path.Combine(environment.SimDirectory, newName + ".simx");
			var libPath = Path.Combine(environment.LibraryDirectory, newName + ".libx");
			if (File.Exists(simPath) || File.Exists(libPath))
			{
				throw new ArgumentException(StringUtilities.FormatWith("There is already a library or simulation with the name {0}. Please select another name.", newName), nameof(newName));
			}
		}

		private void ValidateForSimNameLength(string newName)
		{
			//Sim path = Installation Directory + Users + random guid + Simulations + newName.Simx
			if (Path.Combine(environment.SimDirectory, newName + ".simx").Length >= FileManagement.MaxPathLength)
			{
				throw new ArgumentException(StringUtilities.FormatWith("Simulation fully qualified name must be less than {0} characters. Please select another name.", FileManagement.MaxPathLength), nameof(newName));
			}
		}

		/// <summary>
		/// Opens an in memory simulation after loading from simmulation repository directory
		/// Simulation is loaded and Solved both (if there is no memory simulation).
		/// </summary>
		/// <param name="sessionId">Session ID associated with the client request.</param>
		/// <param name="name">Simulation Name.</param>
		/// <returns>Simulation</returns>
		public ISimulation OpenSimulationAsync(int sessionId, string name)
		{
			return OpenSimulationInternal(sessionId, name);
		}

		/// <summary>
		/// Synchronously loads the simulation and waits for it to be solved.
		/// </summary>
		/// <param name="sessionId">Session ID associated with the client request.</param>
		/// <param name="name">The Simulation name.</param>
		/// <returns>Simulation</returns>
		public ISimulation OpenSimulation(int sessionId, string name)
		{
			var result = OpenSimulationInternal(sessionId, name);

			// must wait for it to solve before we can proceed
			TaskHelper.WaitInfinite(result.Ready);

			return result;
		}

		/// <summary>
		/// Opens an in memory simulation after loading from simulation repository directory
		/// Simulation is loaded and Solved both (if there is no memory simulation).
		/// </summary>
		/// <param name="sessionId">Session ID associated with the client request.</param>
		/// <param name="name">Simulation Name.</param>
		/// <returns>Simulation</returns>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Reviewed. Suppression is OK here.")]
		public ISimulation OpenSimulationInternal(int sessionId, string name)
		{
			using (LogUtilities.DiagTimeReport.Measure.Block("SimManager - Open Simulation"))
			{
				ISimulation simulation;
				lock (simulationLock)
				{
					simulation = FindSimulation(name); // find sim with case ignored
					if (simulation == null)
					{
						using (LogUtilities.DiagTimeReport.Measure.Block("Load Simulation"))
						{
							LibManager.InitLibrariesTask?.Wait(); // if the application startup hasn't checked out the System Library, we need to wait before we can open a sim
							simulation = Load(sessionId, name);
						}								

						if (simulation != null)
						{
							simulation.ReadyCancellationTokenSource = new CancellationTokenSource();
							simulation.Ready = TrackedTaskFactory.StartNew(LocalSolve, simulation);
						}
					}

					if (simulation != null)
					{
						AddSessionToSimulationSession(sessionId, simulation);
					}
				}

				return simulation;
			}

			AnalyzeAndSolveResult LocalSolve(object state)
			{
				AnalyzeAndSolveStatus? status = default;
                using (LogUtilities.DiagTimeReport.Measure.Block("Load Simulation - Solve"))
				{
					var sim = (ISimulation)state;
				    try
				    {
				        ((ISimulationInternal)sim).SimulationLock.EnterDowngradeableWriteLock();

				        sim.SolnSimulation.NeedsFlattening = true;
				        sim.SolnSimulation.NeedsAnalyzing = true;
				        status = SimManager.AnalyzeAndSolveSimulation(sim);

				        // Start the ClockProvider for freshly loaded Simulations, otherwise the initial point will be in its stopped state.
				        sim.SimulationDynamic.ClockEnable();

				        if (sim.SolnSimulation.Analyzable != null)
				        {
				            sim.SolnSimulation.Analyzable.RebuildOnNextFlatten = false;
				        }
				    }
				    catch (OperationCanceledException)
				    {
				        LogUtilities.LogInfo("Solve Canceled");
				    }
				    finally
				    {
				        sim.ReadyCancellationTokenSource = null;
				        ((ISimulationInternal)sim).SimulationLock.ExitDowngradeableWriteLock();
				    }

				    return new AnalyzeAndSolveResult
				    {
				        AnalyzeAndSolveStatus = status ?? AnalyzeAndSolveStatus.Solved,
				        SavedTask = Task.FromResult(Saved.No)
				    };
				}
			}
		}

		public static AnalyzeAndSolveStatus? AnalyzeAndSolveSimulation(ISimulation simulation)
		{
			using (new SolvingActivity(simulation))
			{
				AnalyzeAndSolveStatus? analyzeAndSolveStatus = null;
				bool successful;
				using (LogUtilities.DiagTimeReport.Measure.Block("Analyze(1) Simulation"))
				{
					successful = SimulationSolveMethods.AnalyzeAndSolveEntireSimulation(simulation, AnalyzeAndSolveRequest.AnalyzeOnly, true);
				}

				// Apply any Scenario results in snapshot that might be there after load/clleardata/movesim/joinmodels
				simulation.ApplySnapshotReset(null);

				if (successful)
				{
					analyzeAndSolveStatus = ((ISimulationInternal)simulation).CurrentSimulationMode == SimulationMode.Dynamics
						? SimulationSolveMethods.AnalyzeAndSolveEntireSimulationStatus(simulation, simulation.IsRunDynamicPause ? AnalyzeAndSolveRequest.AnalyzeOnly : AnalyzeAndSolveRequest.AnalyzeAndSolve, false)
						: SimulationSolveMethods.AnalyzeAndSolveEntireSimulationStatus(simulation, simulation.IsSolveOnSufficiencyDisabled ? AnalyzeAndSolveRequest.AnalyzeOnly : AnalyzeAndSolveRequest.AnalyzeAndSolve, false);
				}
				else
				{
					LogUtilities.WriteLine("Solve skipped because Analyze can't find any solvable blocks");
					simulation.MainFlowsheet.ValidateCustomMessages();
				}

				return analyzeAndSolveStatus;
			}
		}

		/// <summary>
		/// Determines if a simulation is in memory
		/// </summary>
		/// <param name="simName">Simulation Name</param>
		/// <returns>true or false</returns>
		public bool IsSimOpen(string simName)
		{
			return FindSimulation(simName) != null;
		}

		#endregion Wrappers for SimulationManager

		#region Update Logic

        /// <summary>
        /// Iterates over all the simulations in memory and performs Analyze and Solve for the sims with specified library in use
        /// </summary>
        /// <param name="sessionId">Session ID associated with the client request.</param>
        /// <param name="work">Message warehouse</param>
        /// <param name="libName">Library Name</param>
        /// <returns>A task for the result of saving the simulations.</returns>
        [JetBrains.Annotations.MustUseReturnValue]
        public Task<Saved> CompileAndAnalyzeAllSims(int sessionId, WorkInProgress work, string libName)
        {
            var result = Task.FromResult(Saved.No);
			foreach (var sim in Simulations.Select(i => (ISimulation)i.Item1))
            {
                if (!((ISimulationInternal)sim).LibrariesInUse.Contains(libName))
                    continue;
                if (sim.UpdateMissingTypes())
                {
                    var result1 = ((ISimulationInternal)sim).CurrentSimulationMode == SimulationMode.Dynamics
                        ? sim.IsRunDynamicPause
                        : sim.IsSolveOnSufficiencyDisabled;
                    ((ISimulationInternal)sim).AnalyzeAndSolve(work, result1);
                }

                result = result.With(((ISimulationInternal)sim).Save(true));
            }

            return result;
        }

		/// <summary>
		/// Iterates over all the simulations in memory and performs Analyze and Solve for the sims with specified library in use
		/// </summary>
		/// <param name="sessionId">Session ID associated with the client request.</param>
		/// <param name="work">Message warehouse</param>
		/// <param name="unitOfWork">A collection of serializable objects that are to be returned to the client.</param>
		/// <param name="isLibraryRename">Perform update in case of library rename.</param>
		/// <param name="checkLibrary">This indicates that the UnitOfWork has over-the-wire data for which libraries are in use (this is
		///  'cause the library was being renamed).</param>
		/// <returns>A task for the result of updating the simulations.</returns>
		[JetBrains.Annotations.MustUseReturnValue]
		public Task<Saved> UpdateAllSimulationAfterLibraryChange(int sessionId, WorkInProgress work, UnitOfWorkMsg unitOfWork, bool isLibraryRename, bool checkLibrary = false)
		{
			var result = Task.FromResult(Saved.No);
			if (LibraryUnChanged(unitOfWork))
			{
				return result;
			}

			foreach (var sim in Simulations.Select(i => (ISimulation)i.Item1))
			{
				result = result.With(UpdateSimulationAfterLibraryChange(work, unitOfWork, sim, checkLibrary));
			}

			return result;
		}

		public static ISimObject FindLibrary(string nameSpace, long libID)
		{
			return nameSpace == NamespaceKey.NamespacePrefix.Sim
				? LibManager.SimulationLibrary.Owner
				: (ISimObject)LibManager.FindLibrary(libID);
		}

		[MustUseReturnValue]
		public Task<Saved> UpdateSimulationAfterLibraryChange(WorkInProgress work, UnitOfWorkMsg unitOfWork, ISimulationInternal simulation, bool checkLibrary = false)
		{
			if (!ExperimentalFeatures.IsExperimentalFeatureOn("SkipSimulationUpdateAfterLibraryChange"))
			{
				return new UpdatePostLibChange(this, work, unitOfWork, simulation, checkLibrary).Process();
			}

			return Task.FromResult(Saved.No);
		}

		[MustUseReturnValue]
		private static Task<Saved> SaveSimulationLibrary(UnitOfWorkMsg unitOfWork, ISimulationInternal simulation)
		{
			Task<Saved> result = null;
			if (IsSimulationLibrary(unitOfWork))
			{
				var fullLibName = unitOfWork.NameKey.Split('.')[0];
				if (simulation.Name == fullLibName)
				{
					result = simulation.Save();
				}
			}

			return result ?? Task.FromResult(Saved.No);
		}

		#region Library Reference Update Logic

		/// <summary>
		/// Indicates whether the unit of work is a simulation library item
		/// </summary>
		/// <param name="work">Unit of Work</param>
		private static bool IsSimulationLibrary(UnitOfWorkMsg work)
		{
			var isSimLibrary = false;
			if (work.Namespace == NamespaceKey.NamespacePrefix.Sim &&
				work.NameKey != null)
			{
				var keys = work.NameKey.Split('.');

				if (keys.Length > 1 && keys[1] != null && keys[1] == "Models")
				{
					isSimLibrary = true;
				}
			}
			return isSimLibrary;
		}

		private static bool IsItemTypeHelper(ItemMsg[] msgs, string itemType)
		{
			return msgs != null && msgs.Length != 0 && msgs[0].ItemType == itemType;
		}

		public static bool IsItemTypeChange(UnitOfWorkMsg unitOfWork, string itemType)
		{
			return unitOfWork.ItemType == itemType
				   || IsItemTypeHelper(unitOfWork.NewItems, itemType)
				   || IsItemTypeHelper(unitOfWork.RemovedItems, itemType)
				   || IsItemTypeHelper(unitOfWork.DirtyItems, itemType);
		}

		[MustUseReturnValue]
		private static Task<Saved> AnalyzeSolveAndSave(WorkInProgress work, ISimulation simulation)
		{
			var result = ((ISimulationInternal)simulation).CurrentSimulationMode == SimulationMode.Dynamics
				? simulation.IsRunDynamicPause
				: simulation.IsSolveOnSufficiencyDisabled;

			((ISimulationInternal)simulation).AnalyzeAndSolve(work, result);

			return ((ISimulationInternal)simulation).Save(true);
		}

		#region Process Library SimObjects

		/// <summary>
		/// Analyze and Solve all Simulations when there is  change in the over the wire lib values.
		/// </summary>
		public void AnalyzeAndSolveAllSimulationsWhenThPServerUserLibChanged()
		{
			foreach (var sim in Simulations.Select(i => (ISimulation)i.Item1))
			{
				foreach (var timeStamp in ((ISimulationInternal)sim).PrimaryKeyExternalDictionary)
				{
					timeStamp.Value.NotifyExternal();
				}
				AnalyzeSolveAndSave(new WorkInProgress(), sim);
			}
		}

		#endregion Process Library SimObjects

		/// <summary>
		/// Determines whether this instance is busy.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance is busy; otherwise, <c>false</c>.
		/// </returns>
		public bool IsBusy()
		{
			return Simulations.Select(m => (ISimulation)m.Item1).Any(sim => SimulationActivitiesHelper.SimulationActivities(sim).IsCompilingOrSolving());
		}

		#endregion Library Reference Update Logic

		private static bool LibraryUnChanged(UnitOfWorkMsg work)
		{
			var libraryUnChanged = false;

			if (work.DirtyItems != null)
			{
				libraryUnChanged = work.DirtyItems.Any(item => item.Strings != null && item.Strings.ContainsKey("Validation"));
			}

			return libraryUnChanged;
		}

        #region Work Support Methods

        /// <summary>
        /// Compiles all simulations. No work is currently needed here.
        /// </summary>
        /// <param name="sessionId">Session ID.</param>
        /// <param name="work">Unit of work.</param>
        /// <param name="unitOfWork">Unit of work message.</param>
        /// <returns>A <see cref="Task"/> for the result.</returns>
        [JetBrains.Annotations.MustUseReturnValue]
        public Task<Saved> CompileAllSims(int sessionId, WorkInProgress work, UnitOfWorkMsg unitOfWork)
        {
            return Task.FromResult(Saved.No);
        }

        /// <summary>
        /// Performs the Unit of Work as defined by the unitOfWork object.
        /// </summary>
        /// <param name="sessionId">Session ID.</param>
        /// <param name="work">Unit of work.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        [JetBrains.Annotations.MustUseReturnValue]
        public Task<Saved> UpdateFromUnitOfWork(int sessionId, UnitOfWorkMsg work)
        {
            DeleteSimulations(sessionId, work);

            // This must happen before SimulationUpdated because this method changes RemovedItems data that SimulationUpdated will index into RemovedItems by Index number
            return UpdateSimulations(sessionId, work);
        }
        private void DeleteSimulations(int sessionId, UnitOfWorkMsg work)
        {
            if (work.RemovedItems != null)
            {
                // Delete Simulations
                foreach (var newItem in work.RemovedItems.Where(newItem => newItem.ItemType == "Simulation"))
                {
                    DeleteSimulation(sessionId, newItem.Name);
                }
            }
        }

        [JetBrains.Annotations.MustUseReturnValue]
        private Task<Saved> UpdateSimulations(int sessionId, UnitOfWorkMsg work)
        {
            var result = Task.FromResult(Saved.No);
            if (work.DirtyItems == null)
            {
                return result;
            }

			foreach (var dirtyItem in work.DirtyItems)
			{
				var sim = FindSimulation(dirtyItem.Name);
				result = sim != null ? result.With(UpdateSimulation(work, dirtyItem, sim, sessionId)) : result.With(UpdateSimulationNameOrDescription(sessionId, dirtyItem));
			}

			return result;
        }

        /// <summary>
        /// Updates the closed simulation name or description.
        /// </summary>
        /// <param name="sessionId">Session ID.</param>
        /// <param name="dirtyItem">The <see cref="ItemMsg"/>.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        [JetBrains.Annotations.MustUseReturnValue]
        private Task<Saved> UpdateSimulationNameOrDescription(int sessionId, ItemMsg dirtyItem)
        {
            var result = Task.FromResult(Saved.No);
			if (dirtyItem.Strings == null) return result;

			if (dirtyItem.Strings.TryGetValue("Description", out var description))
			{
				var name = dirtyItem.Name;
				result = result.With(UpdateClosedSimulationDescription(sessionId, name, description, out var sim));
				dirtyItem.Strings.Add("Modified", ((ISimulationInternal)sim).Modified.ToString(CultureInfo.InvariantCulture));
			}

			// Additional code for dealing with re-naming of simulation via Browse grid
			var newSimName = SimulationNewName(dirtyItem);
			if (!string.IsNullOrEmpty(newSimName))
			{
				result = result.With(MoveSimulation(sessionId, dirtyItem.Name, newSimName));
			}

			return result;
        }

		/// <summary>
		/// Iterates over each <see cref="ItemMsg"/> in DirtyItemCollection. 
		/// If you need to handle only new items use <see cref="UnitOfWorkMsg.NewItems"/> collection and for removed items use <see cref="UnitOfWorkMsg.RemovedItems"/> collection.
		/// </summary>
		/// <param name="work">Unit of work.</param>
		/// <param name="dirtyItem">Dirty Item.</param>
		/// <param name="simulation">Simulation instance.</param>
		/// <param name="sessionId">Session Id.</param>
		/// <returns>The <see cref="Task"/>.</returns>
		[JetBrains.Annotations.MustUseReturnValue]
        private Task<Saved> UpdateSimulation(UnitOfWorkMsg work, ItemMsg dirtyItem, ISimulation simulation, int sessionId)
        {
        	simulation.SimulationUndoRedo.TrackSimulationUpdate(sessionId, work, dirtyItem);

        	// need set the revision first so that the client is able to UpdateObject.
        	dirtyItem.ObjectRevision = simulation.Revision;

            LoadFromItemMsgVisitor.LoadFrom(sessionId, simulation, dirtyItem);

            // Handling simulation slates
	        if (dirtyItem.Strings != null || dirtyItem.Ints != null)
	        {
		        UpdateSimulationDirtyItem(simulation, dirtyItem);
	        }

	        var saveTask = ExperimentalFeatures.IsExperimentalFeatureOn("SyncSave")
		        ? TaskHelper.WaitInfinite(SaveSimulationAndUpdateSimPropertiesRepository(simulation))
		        : SaveSimulationAndUpdateSimPropertiesRepository(simulation);

	        if (dirtyItem.Strings != null)
            {
	            // don't want to throw exceptions here, but don't want to block the save task either
	            saveTask = saveTask.ContinueWith(
		            t =>
		            {
			            dirtyItem.Strings["Modified"] = ((ISimulationInternal)simulation).Modified.ToString(CultureInfo.InvariantCulture);
			            return TaskHelper.WaitMax(t).Result;
		            }, TaskScheduler.Current);
            }

            return saveTask;
        }

        [MustUseReturnValue]
        private Task<Saved> SaveSimulationAndUpdateSimPropertiesRepository(ISimulation simulation)
        {
            return ((ISimulationInternal)simulation).Save(true).ContinueWith(
				t =>
				{
					SimulationPropertiesRepository.Update(SimulationRepositoryUtility.GetMetadata(simulation));
					return TaskHelper.WaitMax(t).Result;
				}, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Current);
        }

        private static void UpdateSimulationDirtyItem(ISimulation simulation, ItemMsg dirtyItem)
		{
			if (dirtyItem.Strings?.ContainsKey("NewSlate") == true)
			{
				var slate = simulation.UomManager.GetDefaultSlate("Simulation");
				var name = simulation.CreateSlate(slate);
				dirtyItem.Strings["NewSlate"] = name;
				simulation.Revision++;
			}
			else if (dirtyItem.Strings?.ContainsKey("RemoveSlate") == true)
			{
				var name = dirtyItem.Strings["RemoveSlate"];
				simulation.DeleteSlate(name);
				simulation.Revision++;
			}
			else if (dirtyItem.Strings?.ContainsKey("UpdateSlate") == true)
			{
				var name = dirtyItem.Strings["UpdateSlate"];
				var variableType = dirtyItem.Strings["VarType"];
				var unit = dirtyItem.Strings["ChangedUnit"];
				simulation.UpdateSlate(name, variableType, unit);
				simulation.Revision++;
			}
			else if (dirtyItem.Strings?.ContainsKey("UpdateSlateInfo") == true)
			{
				var name = dirtyItem.Strings["UpdateSlateInfo"];
				var description = dirtyItem.Strings["UpdateSlateDescription"];
				var category = dirtyItem.Strings["Category"];
				var type = dirtyItem.Strings["SlateType"];
				simulation.UpdateSlateInformation(name, category, description, type);
				simulation.Revision++;
			}
			else if (dirtyItem.Strings?.ContainsKey("UpdateSlatePBasisUnit") == true)
			{
				var name = dirtyItem.Strings["UpdateSlatePBasisUnit"];
				var unit = dirtyItem.Strings["PBasisUnit"];
				simulation.UpdateSlatePBasisUnit(name, unit);
				simulation.Revision++;
			}
			else if (dirtyItem.Strings?.ContainsKey("UpdateSlatePBasisValue") == true)
			{
				var name = dirtyItem.Strings["UpdateSlatePBasisValue"];
				var value = dirtyItem.Doubles["Value"];
				simulation.UpdateSlatePBasisValue(name, value);
				simulation.Revision++;
			}
			else if (dirtyItem.Strings?.ContainsKey("UpdateSlateAnnualBasisValue") == true)
			{
				var name = dirtyItem.Strings["UpdateSlateAnnualBasisValue"];
				var value = dirtyItem.Doubles["Value"];
				simulation.UpdateSlateAnnualBasisValue(name, value);
				simulation.Revision++;
			}
			else if (dirtyItem.Strings?.ContainsKey("RenameSlate") == true)
			{
				var name = dirtyItem.Strings["RenameSlate"];
				var newName = dirtyItem.Strings["NewSlateName"];
				simulation.RenameSlate(name, newName);
				simulation.Revision++;
			}
			else if (dirtyItem.Strings?.ContainsKey("CopySlate") == true)
			{
				var name = dirtyItem.Strings["CopySlate"];
				var fromName = dirtyItem.Strings["CopyFromSlate"];
				simulation.CopySlate(fromName, name);
				simulation.Revision++;
			}
			else if (dirtyItem.Strings?.ContainsKey("CopyToUomSlate") == true)
			{
				var name = dirtyItem.Strings["CopyToUomSlate"];
				var fromName = dirtyItem.Strings["CopyFromSlate"];
				simulation.CopyToUomSlate(fromName, name);
				simulation.Revision++;
			}
			else if (dirtyItem.Ints?.TryGetValue("HistorySnapshotVariablesOption", out var option) == true)
			{
				simulation.HistoryConfigurations.UpdateHistorySnapshotVariablesOption((HistorySnapshotVariablesOption)option);
			}
			else if (dirtyItem.Strings?.ContainsKey("Mode") == true)
			{
				var refreshTask = simulation.RefreshForSimModeChange();
				simulation.ActOnSimulationModeChanged();
				simulation.SetNeedsSolveAnalyzeForTopObject(true, true, true);
				simulation.AnalyzeAndSolve(null, false, simulation.MainFlowsheet);
				refreshTask.Wait();
			}
		}

		/// <summary>
		/// Iterates over all the simulations. Analyzes and Solves all the simulations.
		/// </summary>
		/// <param name="sessionId">Session ID associated with the client request.</param>
		/// <param name="work">Unit of Work.</param>
		/// <param name="canTrackUndoRedo">Indicate if can record a history point which maps to the UnitOfWorkMsg.</param>
		/// <returns>This update is writing to disk, so it is non blocking.</returns>
		[JetBrains.Annotations.MustUseReturnValue]
		public Task<Saved> UpdateSimulation(int sessionId, UnitOfWorkMsg work, bool canTrackUndoRedo)
		{
			if (UnitOfWorkValidator.HasMsgThatDoesNotRequireCompile(work))
			{
				return Task.FromResult(Saved.No);
			}

			if (work.ObjectId < 1)
			{
				var nameKey = new PrimaryKey(work.Namespace, work.NameKey);
				return ((ISimulationInternal)FindSimulation(((NameKey)nameKey).FirstName)).Save(true);
			}

			var handle = GetNewHandleKey(work.Namespace, work.TopObjectId, work.ObjectId);
			var sim = FindSimulation(handle.TopHandle);
			return sim != null ? SaveAsync(sim, !UnitOfWorkValidator.IsGraphicalUpdate(work)) : Task.FromResult(Saved.No);
		}

		/// <summary>
		/// Iterates over all the simulations. Updates, Analyzes and Solves all the simulations.
		/// </summary>
		/// <param name="sessionId">Session ID associated with the client request.</param>
		/// <param name="work">Unit of Work.</param>
		/// <returns>A task for the result of updating the simulations.</returns>
		[JetBrains.Annotations.MustUseReturnValue]
		public Task<Saved> UpdateUomSimulation(int sessionId, UnitOfWorkMsg work)
		{
			var updates = new WorkInProgress();
			return CompileAndAnalyzeUomSims(sessionId, updates, work);
		}

		private string SimulationNewName(ItemMsg dirtyItem)
		{
			var simNewName = string.Empty;

			if (dirtyItem.ItemType == "Simulation" && dirtyItem.Strings != null &&
				dirtyItem.Strings.ContainsKey("Rename"))
			{
				simNewName = dirtyItem.Strings["Rename"];
			}

			if (!string.IsNullOrEmpty(simNewName))
			{
				RuleValidator.ValidateNameRule(NamingRuleFactory.GetSimulationNameRule(), simNewName);
			}

			return simNewName;
		}

		[MustUseReturnValue]
		private Task<Saved> UpdateClosedSimulationDescription(int sessionId, string name, string description, out ISimulation simulation)
		{
			simulation = OpenSimulation(sessionId, name);
			simulation.Description = description;
			var result = ((ISimulationInternal)simulation).Save(true);
			SimulationPropertiesRepository.Update(SimulationRepositoryUtility.GetMetadata(simulation));
			CloseSimulation(sessionId, simulation);

			return result;
		}

		/// <summary>
		/// Iterates over all the simulations in memory and performs Analyze and Solve
		/// </summary>
		/// <param name="sessionId">Session ID associated with the client request.</param>
		/// <param name="updates">Message warehouse</param>
		/// <param name="unitOfWorkMsg">Unit of Work message object</param>
		/// <returns>A task for the result of compiling and analyzing the uom simulations. We don't know the result here.</returns>
		[JetBrains.Annotations.MustUseReturnValue]
		public Task<Saved> CompileAndAnalyzeUomSims(int sessionId, WorkInProgress updates, UnitOfWorkMsg unitOfWorkMsg)
		{
			var result = Task.FromResult(Saved.No);

			foreach (var simulation in Simulations.Select(i => (ISimulation)i.Item1))
			{
				if (!CanUpdateSimulationWithRenameAndDisplayunits(simulation, unitOfWorkMsg))
					continue;
				if (unitOfWorkMsg.DirtyItems[0].Strings != null)
				{
					UpdateSimulationWithRenameAndDisplayunits(updates, unitOfWorkMsg, simulation);
				}
				else if (unitOfWorkMsg.DirtyItems[0].Doubles != null)
				{
					simulation.Revision++;
				}

				result = result.With(((ISimulationInternal)simulation).Save(true));
			}

			return (result);
		}

		#endregion Work Support Methods

		#region Update Logic Helpers

        private static bool CanUpdateSimulationWithRenameAndDisplayunits(ISimulation simulation, UnitOfWorkMsg unitOfWorkMsg)
        {
            var switchedToPrimary = ((ISimulationInternal)simulation).CurrentSlateName == unitOfWorkMsg.DirtyItems[0].Name;
			var copyingSlate = unitOfWorkMsg.DirtyItems[0].Strings != null && unitOfWorkMsg.DirtyItems[0].Strings.ContainsKey("CopySlate");
			return (copyingSlate && ((ISimulationInternal)simulation).CurrentSlateName == unitOfWorkMsg.DirtyItems[0].Strings["CopySlate"])
				   || (switchedToPrimary && !copyingSlate);
        }

		private static void UpdateSimulationWithRenameAndDisplayunits(WorkInProgress updates, UnitOfWorkMsg unitOfWorkMsg, ISimulation simulation)
		{
			if (unitOfWorkMsg.DirtyItems[0].Strings.TryGetValue("Rename", out var result))
			{
				((ISimulationInternal)simulation).CurrentSlateName = result;
			}
			else if (unitOfWorkMsg.DirtyItems[0].Strings.ContainsKey("CopySlate"))
			{
				simulation.UpdateVariablesDisplayUnit(null);
			}
			else
			{
				UpdateDisplayUnits(updates, unitOfWorkMsg, simulation);
			}

			simulation.Revision++;
		}
		private static void UpdateDisplayUnits(WorkInProgress updates, UnitOfWorkMsg unitOfWorkMsg, ISimulation simulation)
		{
			var name = unitOfWorkMsg.DirtyItems[0].Strings.Keys.First();
			var unit = unitOfWorkMsg.DirtyItems[0].Strings.Values.First();
			simulation.UpdateVariablesDisplayUnit(name, unit);
			simulation.UpdateParameterDisplayUnit(name, unit);
			simulation.UpdateVariableRefsDisplayUnit(name, unit);
		}

		#endregion

		#endregion

		/// <summary>
		/// Fetches the list of simulation on the disk.
		/// </summary>
		/// <param name="items">An out parameter containing list of item messages.</param>
		public void Assemble(List<ItemMsg> items)
		{
			var simsOnDisk = GetSimulationsOnDisk();

			// Set values for each simulation properties item in the outgoing list
			foreach (var item in simsOnDisk)
			{
				var strings = new Dictionary<string, string>();

				if (!string.IsNullOrWhiteSpace(item.Creator))
				{
					strings.Add("Creator", item.Creator);
				}

				if (!string.IsNullOrWhiteSpace(item.Description))
				{
					strings.Add("Description", item.Description);
				}

				// Create the ItemMsg
				strings.Add("Modified", item.Modified.ToString(CultureInfo.InvariantCulture));
				strings.Add("Created", item.Created.ToString(CultureInfo.InvariantCulture));

				var msg = new ItemMsg
				{
					Name = item.Name,
					ItemType = "Simulation",
					ObjectRevision = -1,
					Strings = strings
				};
				items.Add(msg);
			}
		}

		/// <summary>
		/// Loads simulation in XDocument representation, instantiate that into memory using SimulationLoader  and return  simulation.
		/// </summary>
		/// <param name="sessionId">session id</param>
		/// <param name="name">The Name of Simulation</param>
		/// <returns>Returns Simulation</returns>
		public ISimulation Load(int sessionId, string name)
		{
			var xDoc = SimulationRepository.Load(name);
			return xDoc == null ? null : simulationLoader.Value.CreateSimulationFromXml(sessionId, xDoc.Root);
		}

		/// <summary>
		/// Saves the simulation if it needs saving, queing up asynchronously. Multiple calls will be debounced from actual saving.
		/// </summary>
		/// <param name="simulation">The simulation.</param>
		/// <param name="isPersistSnapshot">if set to <c>true</c> [is persist snapshot].</param>
		[JetBrains.Annotations.MustUseReturnValue]
		public Task<Saved> SaveAsync(ISimulation simulation, bool isPersistSnapshot)
		{
			if (ExperimentalFeatures.IsExperimentalFeatureOn("SyncSave"))
			{
				lock (((ISimulationInternal)simulation).SimulationLock.MainSimSync)
				{
					simulation.UpdateDefaultSnapshotHandlePersist(isPersistSnapshot);

					// if unwrap fails let the exception drop
					return TrackedFFTaskFactory.Run(() => SaveSimulation(simulation)).Unwrap();
				}
			}

			lock (((ISimulationInternal)simulation).SimulationLock.MainSimSync)
			{
				simulation.UpdateDefaultSnapshotHandlePersist(isPersistSnapshot);
				return SaveSimulation(simulation);
			}
		}

		public void SaveXmlDocument(XDocument xDocForSave, string name, ISimulationProperties properties)
		{
			SimulationRepository.Save(xDocForSave, name);
			SimulationPropertiesRepository?.Update(properties);
		}

		/// <summary>
		/// Asynchronously saves the simulation if it is has changed.
		/// </summary>
		/// <param name="simulation">The simulation.</param>
		/// <returns>A task for the saved result.</returns>
		[JetBrains.Annotations.MustUseReturnValue]
		public Task<Saved> SaveSimulation(ISimulation simulation)
		{
			if (simulation.MainFlowsheet.ModelTypeMissing && simulation.MainFlowsheet.IgnoreFirstSave)
			{
				// after load the modify flag can be set while types are missing, so the first save is skipped
				simulation.MainFlowsheet.IgnoreFirstSave = false;
			}
			else
			{
				simulation.MainFlowsheet.IgnoreFirstSave = false;
				return SaveSimulationCheckFeatureFlag(simulation);
			}

			simulation.MainFlowsheet.IgnoreFirstSave = false;
			return Task.FromResult(Saved.No);
		}

		[JetBrains.Annotations.MustUseReturnValue]
		private Task<Saved> SaveSimulationCheckFeatureFlag(ISimulation simulation)
		{
			if (!simulation.MainFlowsheet.IsAutoSaveModeEnabled || simulation.HasUnlicensedModel)
				return Task.FromResult(Saved.Yes); // not saved, but success

			if (UseAsyncSave && !ExperimentalFeatures.IsExperimentalFeatureOn("SyncSave"))
			{
				return simulation.QueueSave();
			}

			try
			{
				SaveXmlDocument(simulation.GetXDocForSave(), simulation.Name, SimulationRepositoryUtility.GetMetadata(simulation));
				return Task.FromResult(Saved.Yes);
			}
			catch (Exception ex)
			{
				//Just log an error. More saving errors may pop up seemingly as soon as valid ones are fixed
				LogUtilities.LogError(ex, "Failed to save simulation {0}.", simulation.Name);
				return Task.FromResult(Saved.No);
			}
		}

		#region Port Connect Method

		/// <summary>
		/// To connect two models and return a IPortConnector
		/// </summary>
		/// <param name="sessionId">Session ID associated with the client request.</param>
		/// <param name="simulationName">Name of the simulation.</param>
		/// <param name="fromPort">Port to connect from.</param>
		/// <param name="toPort">Port to connect to.</param>
		/// <param name="connectorName">Name of the connector.</param>
		/// <param name="usingModelTypeName">Model type of the connector.</param>
		/// <param name="hiddenModelName">Name of the hidden model.</param>
		/// <param name="dotNotSolve">Connect without solving (performance)</param>
		/// <returns>A <see cref="IPortConnector"/>.</returns>
		public IPortConnector ConnectTwoModels(int sessionId, string simulationName, string fromPort, string toPort,
			ref string connectorName, string usingModelTypeName, string hiddenModelName, bool dotNotSolve = false)
		{
			var sim = FindSimulation(simulationName);
			return sim.MainFlowsheet.AddPortConnection(fromPort, toPort, ref connectorName, usingModelTypeName,
				hiddenModelName, dotNotSolve);
		}

		/// <summary>
		/// To connect two models and return a task with IPortConnector.
		/// </summary>
		/// <param name="sessionId">Session ID associated with the client request.</param>
		/// <param name="simulationName">Name of the simulation.</param>
		/// <param name="fromPort">Port to connect from.</param>
		/// <param name="toPort">Port to connect to.</param>
		/// <param name="connectorName">Name of the connector.</param>
		/// <param name="usingModelTypeName">Model type of the connector.</param>
		/// <param name="portConnector">The created port connector.</param>
		/// <returns>A <see cref="Task"/> containing the instance of IPortConnector.</returns>
		[JetBrains.Annotations.MustUseReturnValue]
		public Task<AnalyzeAndSolveResult> ConnectTwoModelsAsync(int sessionId, string simulationName, string fromPort, string toPort,
			ref string connectorName, string usingModelTypeName, ref IPortConnector portConnector)
		{
			var sim = FindSimulation(simulationName);
			return sim.MainFlowsheet.AddPortConnectionAsync(fromPort, toPort, ref connectorName, usingModelTypeName, ref portConnector);
		}

		#endregion Port Connect Method

		public bool ValidateMissingLibraries(string simName, ISimSessionInternal simSession, out string missingLibraryNames)
		{
			missingLibraryNames = string.Empty;

			var libs = FindMissingLibraries(simName, simSession);
			if (libs.Length > 0)
			{
				missingLibraryNames = string.Join(",", libs);
				return true;
			}

			return false;
		}
		private string[] FindMissingLibraries(string name, ISimSessionInternal simSession)
		{
			var libraries = GetLibraryNamesFromSimulationFile(name);
			var unLicensed = (from libName in libraries
									 let inBreach = (int)LibManager.LibraryInBreach(libName, simSession, out _)
									 where inBreach != int.MaxValue
									 select "Unlicensed\t" + libName + "\t" + LicensingMetadata.DisplayNameOfLicense[LibManager.LicenseOfLibrary[libName]])
					.Where(a => a != null).ToArray();

			var allLibInEnvir = LibManager.LibFilesAccessor.Values.Select(file => file.Library.Name);
			var missing = libraries.Except(allLibInEnvir, StringComparer.OrdinalIgnoreCase).Concat(unLicensed).ToArray();
			return missing;
		}

		public IEnumerable<string> GetLibraryNamesFromSimulationFile(string name)
		{
			lock (simulationLock)
			{
				var xDoc = SimulationRepository.Load(name);
				if (xDoc == null) return new List<string>();
				var modelLibraryElements = GetLibraryNameElements(xDoc.Root, ModelLibraryElementsPath);
				var modelLibNames = modelLibraryElements.Select(modelElement => modelElement.Value);
				return modelLibNames.Distinct();

			}
		}

		public bool ReplaceMissingLibrariesWithMappedLibraries(string simName, string missingLibraryNames, string mappedLibraryNames)
		{
			if (!(string.IsNullOrEmpty(mappedLibraryNames) || string.IsNullOrEmpty(missingLibraryNames)))
			{
				var mappingLibraries = mappedLibraryNames.Split(',').ToList();
				var missingLibraries = missingLibraryNames.Split(',').ToList();

				if (mappingLibraries.Count == missingLibraries.Count)
				{
					if (mappingLibraries.Except(missingLibraries).Any())
					{
						var dictKeyValues = missingLibraries.ToDictionary(key => key,
							key => mappingLibraries[missingLibraries.IndexOf(key)]);
						ReplaceMissingLibrariesAndReferenceLibrariesWithMappedLibraries(simName, dictKeyValues);
					}

					return true;
				}
			}

			return false;
		}

		private void ReplaceMissingLibrariesAndReferenceLibrariesWithMappedLibraries(string simName, IReadOnlyDictionary<string, string> mappedLibraries)
		{
			lock (simulationLock)
			{
				var xDoc = SimulationRepository.Load(simName);
				if (xDoc == null) return;
				ReplaceMissingLibrariesWithMappedLibraries(xDoc.Root, mappedLibraries);
				ReplaceMissingExtensionModelLibrariesWithMappedLibraries(xDoc.Root, mappedLibraries);
				ReplaceMissingLibrariesWithMappedLibrariesForAllItems(xDoc.Root, mappedLibraries);
				ReplaceReferencedLibrariesWithMappedLibraries(xDoc.Root, mappedLibraries);

				SimulationRepository.Save(xDoc, simName);
			}
		}

		private static void ReplaceMissingLibrariesWithMappedLibraries(XElement rootElement, IReadOnlyDictionary<string, string> mappedLibraries)
		{
			var libraryElements = GetLibraryNameElements(rootElement, ModelLibraryElementsPath);
			foreach (var element in libraryElements)
			{
				if (mappedLibraries.ContainsKey(element.Value))
				{
					element.Value = mappedLibraries[element.Value];
				}
			}
		}

		private static void ReplaceMissingExtensionModelLibrariesWithMappedLibraries(XElement rootElement, IReadOnlyDictionary<string, string> mappedLibraries)
		{
			var libraryElements = GetLibraryNameElements(rootElement, ExtensionModelsLibraryElementsPath);
			foreach (var element in libraryElements)
			{
				if (mappedLibraries.ContainsKey(element.Value))
				{
					element.Value = mappedLibraries[element.Value];
				}
			}
		}

		private static void ReplaceMissingLibrariesWithMappedLibrariesForAllItems(XElement rootElement, IReadOnlyDictionary<string, string> mappedLibraries)
		{
			var libraryElementItems = GetLibraryNameElements(rootElement, ModelLibraryElementsItemPath);
			foreach (var element in libraryElementItems)
			{
				var keys = element.Value.Split('.');
				if (keys.Length > 1)
				{
					var libraryName = keys[0];
					if (mappedLibraries.ContainsKey(libraryName))
					{
						keys[0] = mappedLibraries[libraryName];
						element.Value = string.Join(".", keys);
					}
				}
			}
		}

		private static void ReplaceReferencedLibrariesWithMappedLibraries(XElement xeRoot, IReadOnlyDictionary<string, string> mappedLibraries)
		{
			const string x = "./x:References/x:Library/x:Name";
			var libraryNameElements = GetLibraryNameElements(xeRoot, x);
			foreach (var element in libraryNameElements)
			{
				if (mappedLibraries.ContainsKey(element.Value))
				{
					element.Value = mappedLibraries[element.Value];
				}
			}
		}

		private static IEnumerable<XElement> GetLibraryNameElements(XElement rootElement, string libraryNameElementsPath)
		{
			var xnm = new XmlNamespaceManager(new NameTable());
			xnm.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
			return rootElement.XPathSelectElements(libraryNameElementsPath, xnm);
		}

		/// <summary>
		/// Adds a user command to the list of commands and logs it to the multidoc logger.  The window to display the commands can be turned off with "false" for the "EnableUserCommandLogWindow" key in the project's app.config file.
		/// </summary>
		/// <param name="simulation">The simulation the command was run on.</param>
		/// <param name="message">The command text.</param>
		/// <param name="isPossibleScenarioAction">Skip logging while a scenario is running.</param>
		public static void LogUserCommand(ISimulation simulation, string message, bool isPossibleScenarioAction = false)
		{
			if (simulation == null)
			{
				LogUtilities.LogError("LogUserCommand is called with simulation as null and with message {0}", message);
				return;
			}
			
			try
			{
				if (isPossibleScenarioAction && simulation.IsAnyScenarioRunning())
				{
					return;
				}

				LogUtilities.LogInfo("User Command: Sim:{0}: {1}", simulation.Name, message);

				if (enableUserCommandsLogWindow)
				{
					simulation.GetLogManager().AppendToLog(UserCommandsLogName, string.Format(CultureInfo.InvariantCulture, "User Command: {0}", message));
				}
			}
			catch (Exception ex)
			{
				// Swallowing because logger module exceptions can't fail main operation.
				LogUtilities.LogError(ex, "Exception while logging user command {0} for simulation {1}.", message, simulation.Name);
			}
		}

		#region Library Reference propogation sink

		private void UpdateInstancesForModelTypeConditionPropagation(
			long simId,
			long modelInstanceId,
			long extraData,
			SimulationReferenceSupport.PropagationReason reason)
		{
			switch (reason)
			{
				case SimulationReferenceSupport.PropagationReason.ObjectAdded:
					UpdateInstancesWhenAddingConditionType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectDeleted:
					UpdateInstancesWhenDeletingConditionType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectUpdated:
					UpdateInstancesWhenUpdatingConditionType(simId, modelInstanceId, extraData);
					break;
			}

		}

		private void UpdateInstancesWhenAddingConditionType(long simId, long modelInstanceId, long condTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation _);

			if (modelOrPortInstance == null)
				return;

			ISimObject aCondTypeObject = null;
			short idx = -1;
			foreach (var ownerModel in modelOrPortInstance.AllArrayElements)
			{
				//perf aid the object is the same across instances-- idx is the same too
				if (aCondTypeObject == null)
				{
					((ISimObject)ownerModel.SourceModelType).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(condTypeObjectId, out aCondTypeObject);

					// Conditions are kept in the order they are listed in the model type
					idx = ownerModel.SourceModelType.ConditionDictionary.IndexOf((IAbstractCondition)aCondTypeObject);
				}

				var condition = new Condition((IConditionTemplate)aCondTypeObject);
				((ModelKernel)ownerModel).Conditions.Insert(idx, condition);
			}
		}

		private void UpdateInstancesWhenDeletingConditionType(long simId, long modelInstanceId, long condTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			foreach (var ownerModel in modelOrPortInstance.AllArrayElements)
			{
				var condition = ((ModelKernel)ownerModel).Conditions.FirstOrDefault(c => c.Type.ObjectId == condTypeObjectId);
				if (condition == null) continue;
				condition.Type.Expression = "True";
				condition.UpdateValueAndReference(ownerModel, sim, false);
			}
		}

		private void UpdateInstancesWhenUpdatingConditionType(long simId, long modelInstanceId, long condTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null) return;

			foreach (var ownerModel in modelOrPortInstance.AllArrayElements)
			{
				var condition = ((ModelKernel)ownerModel).Conditions.FirstOrDefault(c => c.Type.ObjectId == condTypeObjectId);
				condition?.UpdateValueAndReference(ownerModel, sim, false);
			}
		}

		private void UpdateInstancesForCurveTypePropagation(
			long simId,
			long modelInstanceId,
			long extraData,
			SimulationReferenceSupport.PropagationReason reason)
		{
			IModelBase modelOrPortInstance;
			Simulation sim;
			switch (reason)
			{
				case SimulationReferenceSupport.PropagationReason.SimulationRenamed:
					modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out sim);
					if (modelOrPortInstance != null)
					{
						var curveParameter = (CurveTypeParameter)((ModelKernel)modelOrPortInstance).Parameters[(short)extraData];
						var oldValue = curveParameter.GetValue(0);
						var index = oldValue.IndexOf('.');
						curveParameter.SetInstanceValue(sim.NewName + oldValue.Substring(index, oldValue.Length - index));
					}

					break;

				// Below reference update is applicable only for Complex CurveType
				case SimulationReferenceSupport.PropagationReason.ObjectUpdated:
					modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out sim);
					if (modelOrPortInstance != null)
					{
						var modelKernel = (ModelKernel)modelOrPortInstance;
						var parameterToUpdate = (AbstractParameter)modelKernel.Parameters[(short)extraData];
						parameterToUpdate.UpdateReference(modelKernel, sim, 0, false, null);
					}

					break;

				case SimulationReferenceSupport.PropagationReason.ObjectDeleted:
					sim = (Simulation)FindSimulation(simId);
					if (sim == null)
						return;
					sim.UpdateDeleteCurveType(modelInstanceId, (short)extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectAdded:
				case SimulationReferenceSupport.PropagationReason.ObjectRenamed:
					UpdateAllSimulationsWhenNewModelOrFluidOrCurveTypeCreated(modelInstanceId);
					break;
			}
		}

		private void UpdateInstancesForCustomMessagePropagation(
			long simId,
			long modelInstanceId,
			long extraData,
			SimulationReferenceSupport.PropagationReason reason)
		{
			if (reason == SimulationReferenceSupport.PropagationReason.ReferenceUpdated ||
				reason == SimulationReferenceSupport.PropagationReason.ExpressionUpdated)
			{
				UpdateInstancesWhenUpdatingCustomMessageType(simId, modelInstanceId, extraData);
			}
		}

		/// <summary>
		/// Revalidates the custom messages of each element of the changed submodel instance.
		/// </summary>
		/// <param name="simId">Id for the simulation.</param>
		/// <param name="modelInstanceId">Id for the model instance the see the change for.</param>
		/// <param name="extraData">Extra data of the propagation.</param>
		private void UpdateInstancesWhenUpdatingCustomMessageType(long simId, long modelInstanceId, long extraData)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation _);
			if (modelOrPortInstance != null)
			{
				var submodel = (Submodel)modelOrPortInstance;
				foreach (ModelKernel ownerModel in submodel.Arr.Element)
				{
					ownerModel.ValidateCustomMessages();
				}
			}
		}

		private void UpdateInstancesForModelTypeEquationPropagation(
			long simId,
			long modelInstanceId,
			long extraData,
			SimulationReferenceSupport.PropagationReason reason)
		{
			switch (reason)
			{
				case SimulationReferenceSupport.PropagationReason.ObjectAdded:
					UpdateInstancesWhenAddingEquationType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectDeleted:
					UpdateInstancesWhenDeletingEquationType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectUpdated:
					UpdateInstancesWhenUpdatingEquationType(simId, modelInstanceId, extraData);
					break;
			}
		}

		private void UpdateInstancesWhenAddingEquationType(long simId, long modelInstanceId, long equationTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndRealModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			foreach (ModelKernel ownerModelKernel in modelOrPortInstance.AllArrayElements)
			{
				((ISimObject)ownerModelKernel.SourceModelType).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(
					equationTypeObjectId,
                    out ISimObject item);

				AddNewEquation(sim, ownerModelKernel, item);
			}
		}

		private static void AddNewEquation(Simulation sim, ModelKernel ownerModelKernel, ISimObject equationType)
		{
			if (!ownerModelKernel.EvaluationCondition(equationType.ConditionName, sim))
				return;

			var equ = new Equation(sim);
			equ.SetType((ILmEquation)equationType, ownerModelKernel, sim);
			ownerModelKernel.Equations.Add(equ);
		}

	    private void UpdateInstancesWhenDeletingEquationType(long simId, long modelInstanceId, long equationTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			foreach (var ownerModel in modelOrPortInstance.AllArrayElements)
			{
				var equations = ((ModelKernel)ownerModel).Equations;
				var equation = equations.FirstOrDefault(e => e.GetTemplate().ObjectId == equationTypeObjectId);

				if (equation == null)
					continue;

				equation.PreDelete();
				equations.Remove(equation);
                sim.PrimaryKeyEquationDictionary.Remove(equation.ObjectId);
			}
		}

		private void UpdateInstancesWhenUpdatingEquationType(long simId, long modelInstanceId, long equationTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);

			if (modelOrPortInstance == null)
				return;

			foreach (ModelKernel ownerModelKernel in modelOrPortInstance.AllArrayElements)
			{
				var equation = ownerModelKernel.Equations.FirstOrDefault(e => e.GetTemplate().ObjectId == equationTypeObjectId);
				if (equation == null)
				{
					((ISimObject)ownerModelKernel.SourceModelType).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(equationTypeObjectId, out ISimObject item);
					AddNewEquation(sim, ownerModelKernel, item);
					continue;
				}

				equation.PreDelete();
				ownerModelKernel.Equations.Remove(equation);
				sim.PrimaryKeyEquationDictionary.Remove(equation.ObjectId);
				var equationTemplate = equation.GetTemplate();
				AddNewEquation(sim, ownerModelKernel, equationTemplate);
			}
		}

		private void UpdateInstancesForModelTypeExternalPropagation(
			long simId,
			long modelInstanceId,
			long extraData,
			SimulationReferenceSupport.PropagationReason reason)
		{
			switch (reason)
			{
				case SimulationReferenceSupport.PropagationReason.ObjectAdded:
					UpdateInstancesWhenExternalTypeIsAdded(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectDeleted:
					UpdateInstancesWhenExternalTypeIsDeleted(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectUpdated:
					UpdateInstancesWhenExternalTypeIsUpdated(simId, modelInstanceId, extraData);
					break;
			}
		}

		private void ForEachModelKernelInstance(
			long simId,
			long modelInstanceId,
			long externalTypeObjectId,
			Action<Simulation, ModelKernel, ILmExternalDllInterface> action)
		{
			var modelOrPortInstance = FindSimAndRealModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			foreach (ModelKernel ownerModelKernel in modelOrPortInstance.AllArrayElements)
			{
				// get the instance in question from the object id
				((ISimObject)ownerModelKernel.SourceModelType).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(
					externalTypeObjectId, out ISimObject item);

				var externalDllInterfaceType = (ILmExternalDllInterface)item;

				action.Invoke(sim, ownerModelKernel, externalDllInterfaceType);
			}
		}

		private void UpdateInstancesWhenExternalTypeIsAdded(long simId, long modelInstanceId, long externalTypeObjectId)
		{
			ForEachModelKernelInstance(simId, modelInstanceId, externalTypeObjectId, (sim, ownerModelKernel, externalDllInterfaceType) =>
			{
				// add the custom minimal external instances to each instance
				if (!ownerModelKernel.EvaluationCondition(externalDllInterfaceType.ConditionName, sim))
					return;

				ownerModelKernel.AddExternal(sim, externalDllInterfaceType);
			});
		}

		private void UpdateInstancesWhenExternalTypeIsDeleted(long simId, long modelInstanceId, long externalTypeObjectId)
		{
			ForEachModelKernelInstance(simId, modelInstanceId, externalTypeObjectId, (sim, ownerModelKernel, externalDllInterfaceType) =>
			{
				ownerModelKernel.DeleteExternal(sim, externalDllInterfaceType);
			});
		}

		private void UpdateInstancesWhenExternalTypeIsUpdated(long simId, long modelInstanceId, long externalTypeObjectId)
		{
			ForEachModelKernelInstance(simId, modelInstanceId, externalTypeObjectId, (sim, ownerModelKernel, externalDllInterfaceType) =>
			{
				// get the instance in question from the object id
				var external = ownerModelKernel.Externals?.FirstOrDefault(a => a.ExternalDllInterfaceInfo.ObjectId == externalDllInterfaceType.ObjectId);
				if (external != null)
				{
					if (!ownerModelKernel.EvaluationCondition(externalDllInterfaceType.ConditionName, sim))
					{
						ownerModelKernel.DeleteExternal(sim, externalDllInterfaceType);
						return;
					}
					external.NotifyExternalWithCreateExternalEquationSet();
				}
				else
				{
					// add the custom minimal external instances to each instance
					if (!ownerModelKernel.EvaluationCondition(externalDllInterfaceType.ConditionName, sim))
						return;
					ownerModelKernel.AddExternal(sim, externalDllInterfaceType);
				}
			});
		}

		private void UpdateInstancesForFluidTypePropagation(
			long simId,
			long modelInstanceId,
			long extraData,
			SimulationReferenceSupport.PropagationReason reason)
		{
			IModelBase modelOrPortInstance;
			Simulation sim;
			switch (reason)
			{
				case SimulationReferenceSupport.PropagationReason.SimulationRenamed:
					modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out sim);
					if (modelOrPortInstance != null)
					{
						var fluidParameter = (FluidTypeParameter)((ModelKernel)modelOrPortInstance).Parameters[(short)extraData];
						var fluidParameterValue = fluidParameter.GetValue(0);
						var index = fluidParameterValue.IndexOf('.');
						fluidParameter.SetInstanceValue(sim.NewName + fluidParameterValue.Substring(index, fluidParameterValue.Length - index));
					}

					break;

				case SimulationReferenceSupport.PropagationReason.ElevatedGroupFluidTypeUpdated:
				case SimulationReferenceSupport.PropagationReason.ObjectUpdated:
					UpdateInstancesWhenUpdatingFluidType(simId, modelInstanceId, extraData, reason);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectDeleted:
					sim = (Simulation)FindSimulation(simId);
					if (sim == null)
						return;
					sim.UpdateDeleteFluidType(modelInstanceId, (short)extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectAdded:
				case SimulationReferenceSupport.PropagationReason.ObjectRenamed:
					UpdateAllSimulationsWhenNewModelOrFluidOrCurveTypeCreated(modelInstanceId);
					break;
			}
		}

		private void UpdateInstancesForFluidTypeComponentPropagation(
			long simId,
			long modelInstanceId,
			long extraData,
			SimulationReferenceSupport.PropagationReason reason)
		{
			switch (reason)
			{
				case SimulationReferenceSupport.PropagationReason.ObjectAdded:
				case SimulationReferenceSupport.PropagationReason.ObjectDeleted:
					UpdateInstancesWhenUpdatingFluidTypeComponent(simId, modelInstanceId, extraData, reason);
					break;
			}
		}

		private void ClearSimulationFluidPropertyDic(Simulation sim, string fluidName)
		{
			var fluidPropData = sim.FluidPropertiesData;
			var keysToRemove = fluidPropData.Keys.Where(key => key.Contains(fluidName)).ToList();
			foreach (var key in keysToRemove)
			{
				fluidPropData.Remove(key);
			}
		}

		private void UpdateInstancesWhenUpdatingFluidType(long simId, long modelInstanceId, long fluidTypeParameterId,
			SimulationReferenceSupport.PropagationReason reason)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;
			var modelKernel = (ModelKernel)modelOrPortInstance;
			var fluidParamInstance = modelKernel.Parameters[(short)fluidTypeParameterId];

			ClearSimulationFluidPropertyDic(sim, (string)fluidParamInstance.InstanceValue);
			((AbstractParameter)fluidParamInstance).UpdateReference(modelKernel, sim, 0, false, null);

			// only an elevated group fluid type change needs the simulation to be flattened and analyzed again
			if (reason != SimulationReferenceSupport.PropagationReason.ElevatedGroupFluidTypeUpdated)
				return;

			sim.SolnSimulation.NeedsFlattening = true;
			sim.SolnSimulation.NeedsAnalyzing = true;
		}

		private void UpdateInstancesWhenUpdatingFluidTypeComponent(long simId, long modelInstanceId, long fluidTypeParameterId, SimulationReferenceSupport.PropagationReason reason)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;
			var modelKernel = (ModelKernel)modelOrPortInstance;
			var fluidParamInstance = modelKernel.Parameters[(short)fluidTypeParameterId];

			ClearSimulationFluidPropertyDic(sim, (string)fluidParamInstance.InstanceValue);
			((FluidTypeParameter)fluidParamInstance).UpdateReference(modelKernel, sim, 0, false, null, reason);
		}

		private void UpdateInstancesForModelTypePropagation(
			long simId,
			long modelInstanceId,
			long extraData,
			SimulationReferenceSupport.PropagationReason reason)
		{
			switch (reason)
			{
				case SimulationReferenceSupport.PropagationReason.ObjectAdded:
				case SimulationReferenceSupport.PropagationReason.ObjectRenamed:
					UpdateAllSimulationsWhenNewModelOrFluidOrCurveTypeCreated(modelInstanceId);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectDeleted:
					var sim = (Simulation)FindSimulation(simId);
					sim?.UpdateDeleteModelType(modelInstanceId, (short)extraData);
					break;
			}
		}

		private void UpdateInstancesForModelTypeConnectionPropagation(
			long simId,
			long modelInstanceId,
			long connectionTypeId,
			SimulationReferenceSupport.PropagationReason reason)
		{
			switch (reason)
			{
				case SimulationReferenceSupport.PropagationReason.ObjectDeleted:
				case SimulationReferenceSupport.PropagationReason.ReferenceUpdated:
					UpdateInstancesWhenDeletingConnectionType(simId, modelInstanceId, connectionTypeId);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectUpdated:
					UpdateInstancesWhenUpdatingConnectionType(simId, modelInstanceId, connectionTypeId);
					break;
			}
		}

		private void UpdateInstancesWhenDeletingConnectionType(long simId, long modelInstanceId, long connectionTypeId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			foreach (ModelKernel ownerModelKernel in modelOrPortInstance.AllArrayElements)
			{
				((ISimObject)ownerModelKernel.SourceModelType).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(connectionTypeId, out ISimObject item);
				var connection = (IConnection)item;
				ownerModelKernel.RemoveConnection(connection, sim, -1, -1, -1, false, null);
			}
		}

		private void UpdateInstancesWhenUpdatingConnectionType(long simId, long modelInstanceId, long connectionTypeId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			foreach (ModelKernel ownerModelKernel in modelOrPortInstance.AllArrayElements)
			{
				((ISimObject)ownerModelKernel.SourceModelType).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(connectionTypeId, out ISimObject item);
				if (item.HasTemplateError)
					continue; // we do not want to re-add it

				ownerModelKernel.ProcessConnection((IConnection)item, sim, ownerModelKernel, -1, true, null);
			}
		}

		private void UpdateInstancesForModelTypeParameterPropagation(
			long simId,
			long modelInstanceId,
			long extraData,
			SimulationReferenceSupport.PropagationReason reason)
		{
			switch (reason)
			{
				case SimulationReferenceSupport.PropagationReason.ObjectAdded:
					UpdateInstancesWhenAddingParameterType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectDeleted:
					UpdateInstancesWhenDeletingParameterType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectRenamed:
					UpdateInstancesWhenRenamingParameterType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectUpdated:
				case SimulationReferenceSupport.PropagationReason.ExpressionUpdated:
					UpdateInstancesWhenUpdatingParameterType(simId, modelInstanceId, extraData);
					break;
			}
		}

		private void UpdateInstancesWhenAddingParameterType(long simId, long modelInstanceId, long parameterTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			IParameter lmParamType = null;
			foreach (ModelKernel ownerModel in modelOrPortInstance.AllArrayElements)
			{
				var modelKernel = ownerModel;

				if (lmParamType == null)
				{
					// get the instance in question from the object id
					((ISimObject)modelKernel.SourceModelType).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(parameterTypeObjectId, out ISimObject lmModelParamType);
					lmParamType = (IParameter)lmModelParamType;
				}

				var parameter = (AbstractParameter)modelKernel.InstantiateParameterFromType(sim, lmParamType, -1);
				parameter.SetType(sim, modelKernel);
				modelKernel.InstantiateParameterConnectionsFromType(sim);
				parameter.UpdateReference(modelKernel, sim, 0, true, null);
				UpdateRelatedEquationWhenUpdatingVariableOrParameterType(sim, modelKernel, lmParamType);
			}
		}

		private void UpdateInstancesWhenRenamingParameterType(long simId, long modelInstanceId, long parameterTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			foreach (ModelKernel ownerModel in modelOrPortInstance.AllArrayElements)
			{
				var modelKernel = ownerModel;

				// remove the old parameter, keeping its position for the new one
				var (objectId, insertingIndex) = modelKernel.DeleteParameterThroughTypePropagation(parameterTypeObjectId, sim);

				// get the instance in question from the object id
				((ISimObject)modelKernel.SourceModelType).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(parameterTypeObjectId, out ISimObject lmModelParamType);
				var newParameter = (AbstractParameter)modelKernel.InstantiateParameterFromType(sim, (IParameter)lmModelParamType, insertingIndex);
				newParameter.SetType(sim, modelKernel);
				modelKernel.InstantiateParameterConnectionsFromType(sim);
				newParameter.UpdateReference(modelKernel, sim, 0, true, null);
				UpdateRelatedEquationWhenUpdatingVariableOrParameterType(sim, modelKernel, newParameter.LmParameterType);
				if (!string.IsNullOrEmpty(newParameter.Group) && newParameter.Group != NoGroup)
					UpdateElevatedReferencesOnSubModelVariableParameterRename(modelKernel.FindTopModel(), objectId, newParameter.Name);
			}
		}

		private void UpdateInstancesWhenDeletingParameterType(long simId, long modelInstanceId, long parameterTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			foreach (var ownerModel in modelOrPortInstance.AllArrayElements)
			{
				// DeleteParameterThroughTypePropagation internally checks where used connections and where used in Connections
				((ModelKernel)ownerModel).DeleteParameterThroughTypePropagation(parameterTypeObjectId, sim);
			}
		}

		private void UpdateInstancesWhenUpdatingParameterType(long simId, long modelInstanceId, long parameterTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			foreach (ModelKernel ownerModel in modelOrPortInstance.AllArrayElements)
			{
				var modelKernel = ownerModel;

				// UpdateParameterThroughTypePropagation internally checks updateConnectedReference
				var newParameter = modelKernel.UpdateParameterThroughTypePropagation(parameterTypeObjectId, sim);
				modelKernel.InstantiateParameterConnectionsFromType(sim);
				sim.GlobalsContainer.UpdateGlobalParameterReference(newParameter);
				newParameter.UpdateReference(modelKernel, sim, 0, true, null);
				UpdateRelatedEquationWhenUpdatingVariableOrParameterType(sim, modelKernel, newParameter.LmParameterType);
			}
		}

		private void UpdateInstancesForModelTypePortTypePropagation(
			long simId,
			long modelInstanceId,
			long extraData,
			SimulationReferenceSupport.PropagationReason reason)
		{
			switch (reason)
			{
				case SimulationReferenceSupport.PropagationReason.ObjectAdded:
					UpdateInstancesWhenAddingPortType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectDeleted:
					UpdateInstancesWhenDeletingPortType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectRenamed:
					UpdateInstancesWhenRenamingPortType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectUpdated:
					UpdateInstancesWhenUpdatingPortType(simId, modelInstanceId, extraData);
					break;
			}
		}

		private void UpdateInstancesWhenAddingPortType(long simId, long modelInstanceId, long portTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndRealModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			foreach (var ownerModel in modelOrPortInstance.AllArrayElements)
			{
				AddPortBecauseOfTypePropagation(portTypeObjectId, sim, (ModelKernel)ownerModel);
			}
		}

		public static void AddPortBecauseOfTypePropagation(long portTypeObjectId, Simulation sim, ModelKernel ownerModelKernel)
		{
			// get the instance in question from the object id
			((ISimObject)ownerModelKernel.SourceModelType).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(portTypeObjectId, out ISimObject item);
			var newPortType = (IPortType)item;
			if (!ownerModelKernel.EvaluationCondition(newPortType.ConditionName, sim)) // PortType
				return;

			ModelKernel.AddPortToInstance(sim, ownerModelKernel, newPortType);
		}

		private void UpdateInstancesWhenRenamingPortType(long simId, long modelInstanceId, long portTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			// get the instance in question from the object id
			((ISimObject)modelOrPortInstance.SourceModelType).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(portTypeObjectId, out ISimObject item);
			var portType = (IPortType)item;

			foreach (ModelKernel ownerModel in modelOrPortInstance.AllArrayElements)
			{
				var modelKernel = ownerModel;
				for (var i = 0; i < modelKernel.PortCount; i++)
				{
					if (modelKernel.Ports[i].Type.Equals(portType))
					{
						ModelKernel.RemovePortFromInstance(sim, modelKernel, portType);
						ModelKernel.AddPortToInstance(sim, modelKernel, portType);
						break;
					}
				}
			}
		}

		private void UpdateInstancesWhenDeletingPortType(long simId, long modelInstanceId, long portTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			foreach (ModelKernel ownerModel in modelOrPortInstance.AllArrayElements)
			{
				var modelKernel = ownerModel;
				for (var i = 0; i < modelKernel.PortCount; i++)
				{
					var portType = modelKernel.Ports[i].Type;
					if (portType.ObjectId == portTypeObjectId)
					{
						ModelKernel.RemovePortFromInstance(sim, modelKernel, portType);
						break;
					}
				}
			}
		}

		private void UpdateInstancesWhenUpdatingPortType(long simId, long modelInstanceId, long portTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			foreach (ModelKernel ownerModel in modelOrPortInstance.AllArrayElements)
			{
				var added = false;
				// Using PrimaryKeyDictionary to fetch PortType will return same PortType even if the portType is renamed
				((ISimObject)ownerModel.SourceModelType).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(portTypeObjectId, out ISimObject item);
				var sameTrans = (IPortType)item;

				for (var i = 0; i < ownerModel.PortCount; i++)
				{
					if (ownerModel.Ports[i].Type.Equals(sameTrans))
					{
						if (ownerModel.EvaluationCondition(sameTrans.ConditionName, sim))
						{
							ModelKernel.RemovePortFromInstance(sim, ownerModel, sameTrans);
							ModelKernel.AddPortToInstance(sim, ownerModel, sameTrans);
						}
						else
						{
							ModelKernel.RemovePortFromInstance(sim, ownerModel, sameTrans);
						}

						added = true;
						break;
					}
				}

				if (!added)
				{
					if (ownerModel.EvaluationCondition(sameTrans.ConditionName, sim))
						ModelKernel.AddPortToInstance(sim, ownerModel, sameTrans);
				}
			}
		}

		private void UpdateInstancesForModelTypeSubmodelPropagation(
			long simId,
			long modelInstanceId,
			long extraData,
			SimulationReferenceSupport.PropagationReason reason)
		{
			switch (reason)
			{
				case SimulationReferenceSupport.PropagationReason.ObjectAdded:
					UpdateInstancesWhenAddingSubmodelType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectDeleted:
					UpdateInstancesWhenDeletingSubmodelType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectRenamed:
					UpdateInstancesWhenRenamingSubmodelType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectUpdated:
					UpdateInstancesWhenUpdatingSubmodelType(simId, modelInstanceId, extraData);
					break;
			}
		}

		private void UpdateInstancesWhenAddingSubmodelType(long simId, long modelInstanceId, long submodelTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndRealModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			var submodelType = GetSubmodelType(submodelTypeObjectId, modelOrPortInstance);

			foreach (ModelKernel ownerModel in modelOrPortInstance.AllArrayElements)
			{
				AddAndSetupSubmodel(sim, submodelType, ownerModel);
			}
		}

		private void UpdateInstancesWhenDeletingSubmodelType(long simId, long modelInstanceId, long submodelTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null || modelOrPortInstance.AllArrayElements == null)
				return;

			var submodelType = GetSubmodelType(submodelTypeObjectId, modelOrPortInstance);
			foreach (var ownerModel in modelOrPortInstance.AllArrayElements)
			{
				((ModelKernel)ownerModel).DeleteSubmodel(sim, submodelType, false);
			}
		}

		private void UpdateInstancesWhenRenamingSubmodelType(long simId, long modelInstanceId, long submodelTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			var submodelType = GetSubmodelType(submodelTypeObjectId, modelOrPortInstance);

			foreach (ModelKernel ownerModel in modelOrPortInstance.AllArrayElements)
			{
				var modelKernel = ownerModel;
				for (var i = 0; i < modelKernel.SubmodelCount; i++)
				{
					if (modelKernel.Models[i].Type.ObjectId.Equals(submodelTypeObjectId))
					{
						modelKernel.UpdateRelatedConnection(sim, ((Submodel)modelKernel.container).ConnectionSources, submodelType, null, true, true);

						if (modelKernel.Equations != null)
							ModelKernel.AddAndUpdateReferenceForEquationsThatUsePortOrSubmodelVariables(modelKernel, submodelType, modelKernel.Models[i], null, null);

						modelKernel.Models[i].Revision++;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Updates the submodel instances of each element when their submodel type has changed.
		/// Instances whose condition no longer holds are deleted, missing ones are added.
		/// </summary>
		/// <param name="simId">Simulation Id.</param>
		/// <param name="modelInstanceId">Model Instance Id.</param>
		/// <param name="submodelTypeObjectId">Submodel type object Id.</param>
		private void UpdateInstancesWhenUpdatingSubmodelType(long simId, long modelInstanceId, long submodelTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			var submodelType = GetSubmodelType(submodelTypeObjectId, modelOrPortInstance);

			foreach (ModelKernel ownerModel in modelOrPortInstance.AllArrayElements)
			{
				var modelKernel = ownerModel;
				var present = false;

				for (var i = 0; i < modelKernel.SubmodelCount; i++)
				{
					var submodelInstance = modelKernel.Models[i];

					if (submodelInstance.Type.Equals(submodelType))
					{
						present = true;

						// The stored condition has changed.
						if (!modelKernel.EvaluationCondition(submodelType.ConditionName, sim))
						{
							modelKernel.DeleteSubmodel(sim, submodelType, false);
						}
						else
						{
							modelKernel.AddSubmodel2(modelKernel, sim, modelKernel, submodelTypeObjectId);

							submodelInstance.Revision++;
							break;
						}
					}
				}

				// Add and set up the submodel if it doesn't exist.
				if (!present)
				{
					AddAndSetupSubmodel(sim, submodelType, modelKernel);
				}
			}
		}

		private static void AddAndSetupSubmodel(Simulation sim, IModelType submodelType, ModelKernel ownerModelKernel)
		{
			if (!ownerModelKernel.EvaluationCondition(submodelType.ConditionName, sim))
				return;

			ownerModelKernel.AddSubmodel(sim, submodelType, null);
			ModelKernel.SetupNewSubmodel(sim, ownerModelKernel, submodelType, null);

			ownerModelKernel.Revision++;
		}

		private static IModelType GetSubmodelType(long submodelTypeObjectId, IModelBase modelOrPortInstance)
		{
			((ISimObject)modelOrPortInstance.SourceModelType).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(submodelTypeObjectId, out ISimObject item);
			return (IModelType)item;
		}

		private void UpdateInstancesForModelTypeVariablePropagation(
			long simId,
			long modelInstanceId,
			long extraData,
			SimulationReferenceSupport.PropagationReason reason)
		{
			switch (reason)
			{
				case SimulationReferenceSupport.PropagationReason.ObjectAdded:
					UpdateInstancesWhenAddingVariableType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectDeleted:
					UpdateInstancesWhenDeletingVariableType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectRenamed:
					UpdateInstancesWhenRenamingVariableType(simId, modelInstanceId, extraData);
					break;

				case SimulationReferenceSupport.PropagationReason.ObjectUpdated:
					UpdateInstancesWhenUpdatingVariableType(simId, modelInstanceId, extraData);
					break;
			}
		}

		private void UpdateInstancesWhenAddingVariableType(long simId, long modelInstanceId, long variableTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndRealModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			foreach (var ownerModel in modelOrPortInstance.AllArrayElements)
			{
				AddVariableBecauseOfTypePropagation(variableTypeObjectId, sim, (ModelKernel)ownerModel);
			} // foreach
		} // UpdateInstancesWhenAddingVariableType

		private void UpdateInstancesWhenDeletingVariableType(long simId, long modelInstanceId, long variableTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);

			if (modelOrPortInstance == null || modelOrPortInstance.AllArrayElements == null)
				return;

			foreach (ModelKernel ownerModel in modelOrPortInstance.AllArrayElements)
			{
				var modelKernel = ownerModel;
				for (var i = 0; i < modelKernel.VariableCount; i++)
				{
					ref Variable variable = ref modelKernel.Variables.A[i];

					// Reqd for Variable upgrades, because a name can have more then one Id
					if (variable.LmVariableType?.ObjectId == variableTypeObjectId)
					{
						var lmVariableType = variable.LmVariableType;
						modelKernel.DeleteVariable(sim, lmVariableType);
						UpdateRelatedEquationWhenUpdatingVariableOrParameterType(sim, modelKernel, lmVariableType);
						break;
					}
				}
			}
		} // UpdateInstancesWhenDeletingVariableType

		private void UpdateInstancesWhenRenamingVariableType(long simId, long modelInstanceId, long variableTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null)
				return;

			// get the instance in question from the object id
			IVariable lmVarType = null;

			foreach (ModelKernel ownerModel in modelOrPortInstance.AllArrayElements)
			{
				var modelKernel = ownerModel;
				if (lmVarType == null)
				{
					((ISimObject)modelKernel.SourceModelType).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(variableTypeObjectId, out ISimObject lmModelVariableType);
					lmVarType = (IVariable)lmModelVariableType;
				}

				for (var i = 0; i < modelKernel.VariableCount; i++)
				{
					ref Variable variable = ref modelKernel.Variables.A[i];
					if (variable.LmVariableType.Equals(lmVarType))
					{
						ModelKernel.UpdateConnectionsOnRemovalOfVariable(sim, ref variable, ownerModel);

						if (!string.IsNullOrEmpty(variable.Group) && variable.Group != NoGroup)
							UpdateElevatedReferencesOnSubModelVariableParameterRename(ownerModel.FindTopModel(), variable.ObjectId, variable.Name);

						break;
					}
				}

				UpdateRelatedVariableConnectionWhenUpdatingVariableType(sim, ownerModel, lmVarType);
				UpdateRelatedEquationWhenUpdatingVariableOrParameterType(sim, ownerModel, lmVarType);
			}
		}

		private void UpdateInstancesWhenUpdatingVariableType(long simId, long modelInstanceId, long variableTypeObjectId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);
			if (modelOrPortInstance == null || modelOrPortInstance.AllArrayElements == null)
				return;

			foreach (ModelKernel ownerModel in modelOrPortInstance.AllArrayElements)
			{
				var den = ownerModel.SourceModelType;
				var modelKernel = ownerModel;
				var isUpdatingVarType = false;

				// get the instance in question from the object id
				((ISimObject)den).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(variableTypeObjectId, out ISimObject sameLmType);

				for (var i = 0; i < modelKernel.VariableCount; i++)
				{
					ref Variable variable = ref modelKernel.Variables.A[i];
					if (!variable.LmVariableType.Equals(sameLmType)) continue;

					isUpdatingVarType = true;
					if (modelKernel.EvaluationCondition(sameLmType.ConditionName, sim))
					{
						if (variable.HasConnectedVariables)
						{
							ModelKernel.UpdateConnectionsOnRemovalOfVariable(sim, ref variable, modelKernel);
							VariableSvc.SetInvariantStateBasedOnTheConnGroup(ref variable, sim);
						}

						variable.UpdateAfterTypeIsChanged((IVariable)sameLmType, sim, modelKernel);
						UpdateRelatedVariableConnectionWhenUpdatingVariableType(sim, modelKernel, sameLmType);
						UpdateRelatedEquationWhenUpdatingVariableOrParameterType(sim, modelKernel, sameLmType);
						variable.ApplyDefaultDisplayUnits(sim);
						sim?.SimulationDynamic.ActOnVariablesFavoriteStateChanged(ref variable, modelKernel, variable.LmVariableType.IsFavorite);
						foreach (var item in VariableSvc.Handlers)
						{
							ISimulation simu = sim;
							item.OnVariableTypeChanged(in simu, in modelKernel, ref variable, TypeChangeScope.Full);
						}
					}
					else
					{
						modelKernel.DeleteVariable(sim, (IVariable)sameLmType);
						UpdateRelatedEquationWhenUpdatingVariableOrParameterType(sim, modelKernel, sameLmType);
					}

					break;
				}

				// Add the variable when the instance doesn't have it yet
				if (!isUpdatingVarType && modelKernel.EvaluationCondition(sameLmType.ConditionName, sim))
				{
					modelKernel.AddVariable(sim, (IVariable)sameLmType);
					UpdateRelatedVariableConnectionWhenUpdatingVariableType(sim, modelKernel, sameLmType);
					UpdateRelatedEquationWhenUpdatingVariableOrParameterType(sim, modelKernel, sameLmType);
				}
			}
		}

		/// <summary>
		/// Adds the variable of a newly added variable type to the model kernel, when its condition holds,
		/// and notifies the variable handlers of the new variable.
		/// </summary>
		/// <param name="variableTypeObjectId">Variable Type Object Key</param>
		/// <param name="sim">Simulation to be traversed</param>
		/// <param name="ownerModelKernel">ModelKernel to add the variables</param>
		private static void AddVariableBecauseOfTypePropagation(long variableTypeObjectId, Simulation sim, ModelKernel ownerModelKernel)
		{
			((ISimObject)ownerModelKernel.SourceModelType).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(variableTypeObjectId, out ISimObject item);
			var newVariable = (IVariable)item;
			if (!ownerModelKernel.EvaluationCondition(newVariable.ConditionName, sim))
				return;

			ownerModelKernel.AddVariable(sim, newVariable);
			UpdateRelatedVariableConnectionWhenUpdatingVariableType(sim, ownerModelKernel, newVariable);
			UpdateRelatedEquationWhenUpdatingVariableOrParameterType(sim, ownerModelKernel, newVariable);

			ref Variable v = ref ownerModelKernel.Variables.A[ownerModelKernel.VariableCount - 1];
			foreach (var handler in VariableSvc.Handlers)
			{
				ISimulation sim1 = sim;
				handler.OnVariableTypeChanged(in sim1, in ownerModelKernel, ref v, TypeChangeScope.Full);
			}
		}

		private static void UpdateRelatedVariableConnectionWhenUpdatingVariableType(Simulation sim, ModelKernel ownerModelKernel, ISimObject variableType)
		{
			ownerModelKernel.UpdateVariableConnections(sim, variableType);
		}

		/// <summary>
		/// Handles propagation of port instance changes.
		/// </summary>
		/// <param name="simId">Simulation Id.</param>
		/// <param name="modelInstanceId">Model Instance Id.</param>
		/// <param name="extraData">Extra data of the propagation.</param>
		/// <param name="reason">Reason of the propagation.</param>
		private void UpdateInstancesForPortTypePropagation(long simId, long modelInstanceId, long extraData, SimulationReferenceSupport.PropagationReason reason)
		{
			switch (reason)
			{
				case SimulationReferenceSupport.PropagationReason.ObjectUpdated:
					UpdateAllSimulationsWhenPortTypeDataIsUpdated(simId, modelInstanceId);
					break;
			}
		}

		/// <summary>
		/// Updates the graphical data of the connectors attached to the port instance and saves the simulation.
		/// </summary>
		/// <param name="simId">Simulation Id.</param>
		/// <param name="modelInstanceId">Port instance Id.</param>
		private void UpdateAllSimulationsWhenPortTypeDataIsUpdated(long simId, long modelInstanceId)
		{
			var modelOrPortInstance = FindSimAndModelOrPortInstance(simId, modelInstanceId, out Simulation sim);

			if (modelOrPortInstance == null || !(modelOrPortInstance is IPortInstance) || modelOrPortInstance.AllArrayElements == null)
			{
				return;
			}

			var wasUpdatedSimulation = false;
			foreach (var ownerModel in modelOrPortInstance.AllArrayElements)
			{
				if (sim.PrimaryKeyDictionary.TryGetValueFromHandle(((ModelKernel)ownerModel).ConnectorId, out ISimObject connectorObject))
				{
					var connector = (Connector)(IModelBase)connectorObject;

					if (connector.FromPortModel != null)
					{
						// Update Gfx
						Flowsheet.UpdateConnectorGraphicalData(connector, ((ModelKernel)connector.FromPortModel).SourceModelType);
						wasUpdatedSimulation = true;
					}
					else if (connector.ToPortModel != null)
					{
						// Update Gfx
						Flowsheet.UpdateConnectorGraphicalData(connector, ((ModelKernel)connector.ToPortModel).SourceModelType);
						wasUpdatedSimulation = true;
					}
				}
			}

			if (!wasUpdatedSimulation)
			{
				return;
			}

			modelOrPortInstance.Revision++;

			sim.Revision++;
			sim.Save();
		}

		/// <summary>
		/// This method is called whenever the library reference gets propagated to Model Instance.
		/// </summary>
		/// <param name="simId">simulation id</param>
		/// <param name="modelInstanceId">model instance id</param>
		/// <param name="extraData">extra data</param>
		/// <param name="reason">reactive reason</param>
		/// <param name="targetType">What changed.</param>
		/// <returns>A boolean indicating if the reference update has been propagated or not.</returns>
		private bool UpdateTypeReference(long simId, long modelInstanceId, long extraData, SimulationReferenceSupport.PropagationReason reason,
			SimulationReferenceSupport.PropagationTarget targetType)
		{
			switch (targetType)
			{
				case SimulationReferenceSupport.PropagationTarget.ModelTypeEquation:
					UpdateInstancesForModelTypeEquationPropagation(simId, modelInstanceId, extraData, reason);
					break;
				case SimulationReferenceSupport.PropagationTarget.ModelTypeCondition:
					UpdateInstancesForModelTypeConditionPropagation(simId, modelInstanceId, extraData, reason);
					break;
				case SimulationReferenceSupport.PropagationTarget.ModelTypeParameter:
					UpdateInstancesForModelTypeParameterPropagation(simId, modelInstanceId, extraData, reason);
					break;
				case SimulationReferenceSupport.PropagationTarget.ModelTypeVariable:
					UpdateInstancesForModelTypeVariablePropagation(simId, modelInstanceId, extraData, reason);
					break;
				case SimulationReferenceSupport.PropagationTarget.ModelTypeConnection:
					UpdateInstancesForModelTypeConnectionPropagation(simId, modelInstanceId, extraData, reason);
					break;
				case SimulationReferenceSupport.PropagationTarget.ModelTypePortType:
					UpdateInstancesForModelTypePortTypePropagation(simId, modelInstanceId, extraData, reason);
					break;
				case SimulationReferenceSupport.PropagationTarget.ModelTypeSubmodelType: // aka Model Type
					UpdateInstancesForModelTypeSubmodelPropagation(simId, modelInstanceId, extraData, reason);
					break;
				case SimulationReferenceSupport.PropagationTarget.ModelTypeCustomMessage:
					UpdateInstancesForCustomMessagePropagation(simId, modelInstanceId, extraData, reason);
					break;
				case SimulationReferenceSupport.PropagationTarget.ScenarioDefinitions:
					if (reason == SimulationReferenceSupport.PropagationReason.ScenarioUpdated)
					{
						var sim = FindSimulation(simId);

						// No need to solve when we are deleting results (action type 1)
						if (sim != null)
						{
							if (extraData != 1 ||
								sim.MainFlowsheet.HasSpecificationError ||
								sim.MainFlowsheet.HasSolverError)
							{
								var isDynamicSolve = ((ISimulationInternal)sim).CurrentSimulationMode == SimulationMode.Dynamics
									? sim.IsRunDynamicPause
									: sim.IsSolveOnSufficiencyDisabled;

								((ISimulationInternal)sim).AnalyzeAndSolve(null, isDynamicSolve);
							}
						}
					}

					break;
				case SimulationReferenceSupport.PropagationTarget.ElevatedGroupFluidType:
					UpdateInstancesForFluidTypeComponentPropagation(simId, modelInstanceId, extraData, reason);
					break;
				case SimulationReferenceSupport.PropagationTarget.ModelTypeFluidType:
					UpdateInstancesForFluidTypePropagation(simId, modelInstanceId, extraData, reason);
					break;
				case SimulationReferenceSupport.PropagationTarget.ModelTypeModelType:
					UpdateInstancesForModelTypePropagation(simId, modelInstanceId, extraData, reason);
					break;
				case SimulationReferenceSupport.PropagationTarget.ModelTypePortInstance:
					UpdateInstancesForPortTypePropagation(simId, modelInstanceId, extraData, reason);
					break;
				case SimulationReferenceSupport.PropagationTarget.ModelTypeCurveType:
					UpdateInstancesForCurveTypePropagation(simId, modelInstanceId, extraData, reason);
					break;

				case SimulationReferenceSupport.PropagationTarget.ModelTypeExternalDllInterface:
					UpdateInstancesForModelTypeExternalPropagation(simId, modelInstanceId, extraData, reason);
					break;
			}

			return true;
		}

		private void UpdateAllSimulationsWhenNewModelOrFluidOrCurveTypeCreated(long libraryInstanceId)
		{
			// Get the sim library for the object that has been created
			var simLib = LibManager.FindLibrary(libraryInstanceId);

			// Iterate Through all the simulations in memory
			foreach (var tr in Simulations)
			{
				var simulation = (Simulation)tr.Item1;

				if (simulation == null)
				{
					continue;
				}

				// The library is created in an actual simulation's sim lib.
				if (((Library)simulation.Libraries.First()).ObjectId == libraryInstanceId)
				{
					simulation.UpdateMissingTypes();
					return;
				}

				if (simLib != null && simulation.LibrariesInUse.Contains(((SimObject)simLib).Name))
				{
					simulation.UpdateMissingTypes();
				}
			}
		}

		/// <summary>
		/// Does Reference updates for elevated references when that object is renamed.
		/// </summary>
		/// <param name="topModel">top model.</param>
		/// <param name="deletedObjectId">Renamed Object Id.</param>
		/// <param name="newName">New Variable or Parameter Name.</param>
		private void UpdateElevatedReferencesOnSubModelVariableParameterRename(IModelBase topModel, long deletedObjectId, string newName)
		{
			if (topModel.HasAnyElevatedReference())
			{
				var existingElevatedReferences = topModel.GetElevatedReferenceContainer();

				if (ElevatedReferencesContainerManager.TryGetExistingElevatedReference(deletedObjectId, existingElevatedReferences, out var er))
				{
					er.UpdateOnSubModelVariableParameterRename(er.CachedReferenceName, newName);
				}
			}
		}

		/// <summary>
		/// Update the equations
		/// </summary>
		/// <param name="sim">The simulation.</param>
		/// <param name="ownerModelKernel">The model kernel owning the changed type.</param>
		/// <param name="variableType">The changed variable or parameter type.</param>
		private static void UpdateRelatedEquationWhenUpdatingVariableOrParameterType(Simulation sim, ModelKernel ownerModelKernel, ISimObject variableType)
		{
			if (ownerModelKernel.container is Submodel submodel)
			{
				ownerModelKernel.ReInstantiateEquationsThatUseVariableOrParameterType(sim, variableType.OriginalSubmodelLastName);

				submodel.UpdateRelatedEquation(sim, ownerModelKernel);
			}

			if (ownerModelKernel.container is Flowsheet flowsheet)
			{
				flowsheet.UpdateRelatedEquation(sim, variableType.Owner.Name + "." + variableType.Name);
			}

			if (!(ownerModelKernel.Owner is Simulation))
			{
				UpdateRelatedEquationWhenUpdatingVariableOrParameterType(sim, (ModelKernel)ownerModelKernel.Owner, variableType);
			}
		}

		/// <summary>
		/// Finds the simulation and model instance.
		/// </summary>
		/// <param name="simId">Simulation Id.</param>
		/// <param name="modelInstanceId">Model Instance Id.</param>
		/// <param name="sim">The sim.</param>
		/// <returns>Model Instance in Simulation.</returns>
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#",
			Justification = "Reviewed. Suppression is OK here, since we need sim instance in calling code.")]
		private IModelBase FindSimAndModelOrPortInstance(long simId, long modelInstanceId, out Simulation sim)
		{
			sim = (Simulation)FindSimulation(simId); // sim can be null;
			if (sim != null)
			{
				return sim.TryGetValueFromHandle(modelInstanceId, out ISimObject modelInstance)
					? (IModelBase)modelInstance : null;
			}

			return null;
		}

		/// <summary>
		/// Finds the simulation and model instance. Returns null if the instance is a model reference.
		/// </summary>
		/// <param name="simId">Simulation Id.</param>
		/// <param name="modelInstanceId">Model Instance Id.</param>
		/// <param name="sim">The simulation.</param>
		/// <returns>Model Instance in Simulation.</returns>
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#",
			Justification = "Reviewed. Suppression is OK here, since we need sim instance in calling code.")]
		private IModelBase FindSimAndRealModelOrPortInstance(long simId, long modelInstanceId, out Simulation sim)
		{
			sim = (Simulation)FindSimulation(simId); // sim can be null;
			if (sim != null)
			{
				if (sim.TryGetValueFromHandle(modelInstanceId, out ISimObject modelInstance))
				{
					return modelInstance is Submodel sm && sm.IsModelReference() ? null : (IModelBase)modelInstance;
				}
			}

			return null;
		}
		#endregion

		/// <summary>
		/// Checks if the fluid with given name is used in the simulation.
		/// </summary>
		/// <param name="simId">Sim Id.</param>
		/// <param name="simulationReferenceSupport">The simulation reference support.</param>
		/// <returns>True if the specified name of fluid is used in the simulation; otherwise, false.</returns>
		public bool IsFluidUsedInSimulation(long simId, SimulationReferenceSupport simulationReferenceSupport)
		{
			var sim = (Simulation)FindSimulation(simId);
		    if (sim == null) return false;
		    var modelInstanceIds = simulationReferenceSupport.GetModelInstancesId(simId);
		    return modelInstanceIds.Any(modelInstanceId => sim.TryGetValueFromHandle(modelInstanceId, out ISimObject _));
		}

		/// <summary>
		/// Updates a simulation after one of its libraries has changed.
		/// </summary>
		public readonly struct UpdatePostLibChange
		{
			private readonly WorkInProgress work;
			private readonly UnitOfWorkMsg unitOfWork;
			private readonly bool checkLibrary;
			private readonly SimManager simManager;
			private readonly ISimulation sim;

			public UpdatePostLibChange(SimManager simManager, WorkInProgress work, UnitOfWorkMsg unitOfWork, ISimulationInternal simulation, bool checkLibrary)
			{
				this.simManager = simManager;
				this.checkLibrary = checkLibrary;
				sim = (ISimulation)simulation;
				this.unitOfWork = unitOfWork;
				this.work = work;
			}

			/// <summary>
			/// Tracks the library update for undo/redo, saves the simulation library and refreshes the simulation.
			/// </summary>
			/// <returns>A task for the saved result.</returns>
			public Task<Saved> Process()
			{
				sim.SimulationUndoRedo?.TrackLibraryUpdateForUndoRedoStack(unitOfWork);
				if (unitOfWork == null)
				{
					return Task.FromResult(Saved.No);
				}

				var result = SaveSimulationLibrary(unitOfWork, sim);
				Complete();

				return result ?? Task.FromResult(Saved.No);
			}

			private void Complete()
			{
				simManager.simulationLoader.Value.ConnectionModelLoader.RefreshConnectionModelsFromLibraries(sim);
				((ISimulationInternal)sim).ParseScenarios(true);
				((ISimulationInternal)sim).ExternalDataManager.CheckVariablesParameters();
			}
		}
    }
}
