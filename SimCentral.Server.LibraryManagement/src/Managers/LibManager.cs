/*
 * Keeps the process-wide set of open library files, keyed by name ignoring case, plus the
 * simulation libraries, and drives their lifecycle. The first session to initialize opens every
 * library found on disk, marks the state Open, and compiles and validates each library either
 * inline or on a background task; later sessions are only added to each file's session list.
 * Import, delete and rename first gather the affected primary keys, then revalidate dependent
 * models, assays, blends and fluid types across all libraries, then send the update to clients.
 * Disconnecting a session drops it from every file and disposes files that no session holds; when
 * none remain the state becomes Closed.
 */
namespace SimCentral.Server.LibraryManagement.Managers
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Threading;
	using System.Threading.Tasks;
	using NextGenServices.Contract.ISimSessionService.Messages;
	using Ixvoto.Math;
	using Ixvoto.RuleEngine;
	using Ixvoto.Utilities;
	using Ixvoto.Utilities.Logging;
	using Ixvoto.Utilities.Tasks;
	using Ixvoto.Utilities.Utilities;
	using SimCentral.Server.LibraryManagement.Engineering;
	using SimCentral.Server.LibraryManagement.Engineering.Models;
	using SimCentral.Server.LibraryManagement.Engineering.Visitors;
	using LibraryManagement.Interfaces;
	using SimCentral.Server.Shared;
	using Utilities;
	using static SimCentral.Server.LibraryManagement.Interfaces.SimulationReferenceSupport;
	using SimCentral.Server.Repository.Interfaces;
	using SimCentral.Server.LibraryManagement.Engineering.Utilities;
	using SimCentral.Server.LibraryManagement.Repository;

	using CalnoRa;
	using SimCentral.Server.Solver.Interfaces;
	using Ixvoto.Utilities.DependencyContainer;

	/// <summary>
	/// Singleton Class LibManager
	/// </summary>
	public static class LibManager
	{
		/// <summary>
		/// Set to true when CompileAndValidateAllLibraries starts and back to false by
		/// UpdateLibrary(sessionId, work); the private setter keeps these the only writers.
		/// </summary>
		public static bool LoadingLibsStartup { get; private set; } = false;

		/// <summary>
		/// One standard-library manifest entry, built by StdLibFilename from a line of the form
		/// path|hash.
		/// </summary>
		public class StdLib
		{
			public string Path { get; set; }
			public string Md5Hash { get; set; }
		}

		/// <summary>
		/// Dereferenced without a null check by every import, delete, compile and update path that
		/// sends updates or notifies clients, so it must be assigned before any of them runs.
		/// </summary>
		public static ICommunication SessionService { get; set; }

		/// <summary>
		/// Optional; it is read only with null-conditional access, to check the experimental flags
		/// that force sequential opening or compilation.
		/// </summary>
		public static IServerManagers ServerManaers { get; set; }

		/// <summary>
		/// Ready is declared equal to Open, so a check against either value matches the same state.
		/// </summary>
		public static State LibState { get { return state; } }

		/// <summary>
		/// When set, gathering for simulation-namespace keys looks only here; when null, it walks
		/// every entry of SimulationLibraries instead. RemoveSimulationLibrary clears it when that
		/// same instance is removed.
		/// </summary>
		public static Library SimulationLibrary { get; set; }
		/// <summary>
		/// Second place GetValueFromName looks when a key is not found in SimulationLibrary.
		/// </summary>
		public static Library SourceSimulationLibrary { get; set; }

		public static bool IsSimulationLibraryBeingModifed { get; set; }

		/// <summary>
		/// Holds the background compile task started by InitLibraries, or null when compilation ran
		/// inline.
		/// </summary>
		public static Task InitLibrariesTask { get; private set; }

		/// <summary>
		/// Its member names match the two strings ContainsName always treats as taken.
		/// </summary>
		public enum LibraryType
		{
			Shapes,
			References
		};

		/// <summary>
		/// Ctor is the value after Reset and the field's default, Open is set by InitLibraries, and
		/// Closed is set by DisconnectClient once LibFiles is empty.
		/// </summary>
		public enum State
		{
			Ctor,
			Open,
			Closed,
			Ready = Open
		};

		/// <summary>
		/// Starts as Ctor because Ctor is the first member, with value zero.
		/// </summary>
		private static State state;

		public static HashSet<String> ProductLibs { get; set; } = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
		/// <summary>
		/// Its task stays WaitingForActivation until a result is set, and
		/// GetModifiedProductLibsSync returns null until then. UpdateModifiedProductLibs swaps in a
		/// new source that is already completed.
		/// </summary>
		public static TaskCompletionSource<HashSet<String>> ModifiedProductLibs { get; set;  } = new TaskCompletionSource<HashSet<String>>(StringComparer.InvariantCultureIgnoreCase);

		/// <summary>
		/// Keys compare ordinally ignoring case, so "Process" and "process" name one entry. Each
		/// file carries its own Sessions list, and removal paths dispose the file they take out.
		/// </summary>
		internal static readonly ConcurrentDictionary<String, ILibraryFile> LibFiles =
			new ConcurrentDictionary<String, ILibraryFile>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Serializes the check-then-initialize step in InitializeAsync with session removal in
		/// DisconnectClientLibFiles. Because of this, initialization runs once while the state is
		/// not Open, and the two never edit Sessions lists at the same time.
		/// </summary>
		private static readonly object LibFilesSync = new object();

		public const string Extension = ".bin";

		/// <summary>
		/// Sent as StatusMsg by MakeDescAndStatusMsgs for a library whose lower-cased name is in
		/// the modified product set.
		/// </summary>
		public const string StdLibModMsg = "Standard library has been modified since installation";

		/// <summary>
		/// Same keys as LicenseOfLibrary; lookups ignore case, so "CWLIB" also finds the "cwLib"
		/// entry.
		/// </summary>
		public static readonly IReadOnlyDictionary<string, string> DisplayNameOfLibrary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			{ "steamlib", "Steam Library" },
			{ "renewables", "Renewables Library" },
			{ "wastewater", "Wastewater Library" },
			{ "cwLib", "Cooling Water Library" },
			{ "transient flow", "Transient Flow Library" },
			{ "flarelib", "Flare Library" },
			{ "process", "Process Library" },
			{ "ratebased", "Rate Based Library" },
			{ "membrane", "Membrane Library" },
			{ "heat transfer", "Heat Transfer Library" },
			{ "regression", "Regression Library" },
			{ "batch", "Batch Library" },
			{ "adsorption", "Adsorption Library" },
		};

		/// <summary>
		/// A plain list with no lock; AddSimulationLibrary, RemoveSimulationLibrary and the gather
		/// methods all use it directly.
		/// </summary>
		private static readonly List<Library> simulationLibraries = new List<Library>();

		/// <summary>
		/// Returns the manager to Ctor so that the next InitializeAsync reads the libraries from
		/// disk again. It also drops both simulation library references and every entry in
		/// LibFiles.
		/// </summary>
		public static void Reset()
		{
			state = LibManager.State.Ctor;
			SimulationLibrary = null;
			SourceSimulationLibrary = null;
			simulationLibraries.Clear();
			LibFiles.Clear();
		}

		/// <summary>
		/// Returns the same dictionary instance, so any change made through it changes the
		/// manager's own set.
		/// </summary>
		public static ConcurrentDictionary<String, ILibraryFile> LibFilesAccessor
		{
			get { return LibFiles; }
		}

		/// <summary>
		/// Passes syncInit as true, so compilation runs inline before InitializeAsync returns and
		/// the task handed to WaitMax has already completed.
		/// </summary>
		public static Task Initialize(int sessionId)
		{
			return InitializeAsync(sessionId, true).WaitMax();
		}

		/// <summary>
		/// Only the first caller, or the first after Reset, opens and compiles; any caller that
		/// finds the state Open just registers its session.
		/// </summary>
		public static Task InitializeAsync(int sessionId, bool syncInit = false)
		{
			LogUtilities.LogMilestone("//Conn [{0}] LibManager - InitializeAsync", sessionId);
			Task initLibTask;
			lock (LibFilesSync)
			{
				// Another session already initialized, so the disk scan is skipped. This session
				// is added to every open file and holds those files until it disconnects.
				if (state == State.Open)
				{
					AddToSessions(sessionId);
					return Task.CompletedTask;
				}

				// Runs while the lock is held, so the files are opened and state is set to Open
				// before a waiting caller can take the lock and see Open.
				initLibTask = InitLibraries(sessionId, syncInit);
			}
			LogUtilities.LogInfo("'Load All Library(s)' completed");

			return initLibTask;
		}

		/// <summary>
		/// Adds sessionId to each file at most once, because of the Contains check.
		/// </summary>
		private static void AddToSessions(int sessionId)
		{
			// The snapshot guards the loop against concurrent changes to LibFiles; the caller holds
			// LibFilesSync while this changes the Sessions collections.
			foreach (var fileKeyPair in LibFiles.ToList())
			{
				if (!fileKeyPair.Value.Sessions.Contains(sessionId))
				{
					fileKeyPair.Value.Sessions.Add(sessionId);
				}
			}
		}

		/// <summary>
		/// Opens the files found on disk, then compiles them; the result is the background compile
		/// task, or a completed task when compilation ran inline.
		/// </summary>
		private static Task InitLibraries(int sessionId, bool syncInit)
		{
			Task task = null;
			var libsOnDisk = GetLibrariesOnDisk();
			// With no libraries on disk (null or empty), the state still becomes Open and
			// compilation runs over an empty LibFiles.
			if ((libsOnDisk != null) && (libsOnDisk.Length != 0))
			{
				OpenLibraries(libsOnDisk, sessionId);
			}

			state = State.Open;

			// This experimental flag overrides the caller and forces inline compilation.
			if (ServerManaers?.ExperimentalFeatures?.IsExperimentalFeatureOn("ParallelOff_CompileAndValidateAllLibraries") == true)
			{
				syncInit = true;
			}

			if (!syncInit)
			{
				// CompileAndValidateAllLibraries can still switch to sequential work through its
				// own experimental flag.
				task = Task.Run(() => CompileAndValidateAllLibraries(false));
			}
			else
			{
				CompileAndValidateAllLibraries(true);
			}

			InitLibrariesTask = task;
			// The inline path has nothing left to await, so callers get a completed task.
			return task ?? Task.CompletedTask;
		}

		/// <summary>
		/// Opens the files in parallel by default and logs each one that fails by name. With the
		/// diagnostic flag on, it opens them one at a time inside per-library benchmark blocks, and
		/// a null result is not logged.
		/// </summary>
		private static void OpenLibraries(string[] libsOnDisk, int sessionId)
		{
			using (LogUtilities.DiagBenchmarkReport.Measure.Block("Open libraries"))
			{
				if (!LogUtilities.DiagCodeOptimizationOff7.IsDiagnosticFlagsOn)
				{
					Parallel.ForEach(libsOnDisk, item =>
					{
						if (OpenLibrary(sessionId, item) == null)
						{
							LogUtilities.LogError("Could not open library: {0}", item);
						}
					});
				}
				else
				{
					foreach (var item in libsOnDisk)
					{
						using (LogUtilities.DiagBenchmarkReport.Measure.Block("Open library: "))
						using (LogUtilities.DiagBenchmarkNoisy.Measure.Block("Open library: " + item))
						{
							OpenLibrary(sessionId, item);
						}
					}
				}
			}
		}

		/// <summary>
		/// There is no duplicate check, so the same instance can be added twice; Remove later takes
		/// out only the first occurrence.
		/// </summary>
		public static void AddSimulationLibrary(Library simLibrary)
		{
			simulationLibraries.Add(simLibrary);
		}

		/// <summary>
		/// SimulationLibrary is cleared before the list check, so it ends up null even when the
		/// ArgumentException below is thrown.
		/// </summary>
		public static void RemoveSimulationLibrary(Library simLibrary)
		{
			//	Important - we should not have to clean up dependencies so signal this as a programming error
			if (ReferenceEquals(simLibrary, SimulationLibrary))
			{
				SimulationLibrary = null;
			}

			if (!simulationLibraries.Remove(simLibrary))
			{
				throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, 
					"Library to be removed {0} is not found in list of simulation libraries.", simLibrary.Name));
			}
		}

		/// <summary>
		/// Rejects names that are null, empty or already loaded, then opens a new file for the
		/// session. The lambda returns TryAdd's result, so a name another thread adds between
		/// validation and TryAdd counts as a failed open. OpenLibraries logs a null result as a
		/// failure.
		/// </summary>
		public static ILibraryFile OpenLibrary(int sessionId, string name)
		{
			ValidOpenLibraryName(name);

			// This ensures that we only dispose the object if it couldn't be opened.
			return new LibraryFile(name).DisposeOnlyOnFailure(file =>
			{
				file.Open(sessionId);
				return LibFiles.TryAdd(name, file);
			});
		}

		/// <summary>
		/// Throws ArgumentNullException for a null or empty name, and ArgumentException when
		/// LibFiles already holds that name, ignoring case.
		/// </summary>
		private static void ValidOpenLibraryName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name", "Name of Library must not be null or empty");
			}

			//validate if a file with the same name already exists 
			if (LibFiles.ContainsKey(name))
			{
				throw new ArgumentException("Library {0} is already in memory, use Fetch [{0}]."
					.FormatWith(name));
			}
		}

		/// <summary>
		/// A library that is already loaded is written to disk through the loaded instance and
		/// returned without HoldForOpenSessions. Otherwise a temporary LibraryFile creates it on
		/// disk and is disposed at once, and a fresh instance is opened and held for every open
		/// session.
		/// </summary>
		public static ILibraryFile CreateLibrary(int sessionId, string name)
		{
			ILibraryFile libFile;
			if (LibFiles.TryGetValue(name, out libFile))
			{
				libFile.CreateOnDisk(sessionId);
				return libFile;
			}

			using (libFile = new LibraryFile(name))
				libFile.CreateOnDisk(sessionId);

			libFile = OpenLibrary(sessionId, name);
			if (libFile != null)
				HoldForOpenSessions(libFile);
			return libFile;
		}

		/// <summary>
		/// Holds a new library, as the libraries open before it, by each session holding them (the server's start's
		/// too), so it stays open for the sessions that list it after its maker has gone, not only the maker.
		/// </summary>
		private static void HoldForOpenSessions(ILibraryFile libFile)
		{
			// LibFiles already holds libFile, so its own sessions are in the union but filtered
			// out. Example: other files hold {1,2} and {2,3} and the new file holds {1}; it ends
			// with {1,2,3}. ToArray snapshots each list before it is read.
			libFile.Sessions.AddRange(LibFiles.Values.SelectMany(f => f.Sessions.ToArray()).Distinct().Where(s => !libFile.Sessions.Contains(s)).ToList());
		}

		/// <summary>
		/// Order: release this session's files, signal the named event, then mark Closed if no file
		/// is left loaded.
		/// </summary>
		public static void DisconnectClient(int sessionId)
		{
			LogUtilities.LogDebug("//Conn [{0}] LibManager:DisconnectClient", sessionId);
			DisconnectClientLibFiles(sessionId);
			SetNgsLibMgmtServiceShutdownEvent();

			// Shutdown
			if (LibFiles.IsEmpty)
			{
				state = State.Closed;
			}
		}

		/// <summary>
		/// Opens a named system event by name. If the event does not exist it logs and returns;
		/// otherwise it sets the event and disposes the handle.
		/// </summary>
		static void SetNgsLibMgmtServiceShutdownEvent()
		{
			// Setting Event
			EventWaitHandle disconnectClientEvent;
			if (!EventWaitHandle.TryOpenExisting("NGS_LibMgmtService_ShutdownEvent", out disconnectClientEvent))
			{
				LogUtilities.LogDebug("//Conn NGS_LibMgmtService_ShutdownEvent handled");
				return;
			}

			LogUtilities.LogDebug("//Conn LibManager:SetNgsLibMgmtServiceShutdownEvent -- handling: set disconnectClientEvent");
			using (disconnectClientEvent)
			{
				disconnectClientEvent.Set();
			}
		}

		/// <summary>
		/// Enumerating a ConcurrentDictionary while removing from it does not throw, so entries are
		/// removed inside the loop. A file is disposed only when this call's TryRemove took it out.
		/// </summary>
		private static void DisconnectClientLibFiles(int sessionId)
		{
			lock (LibFilesSync)
			{
				LogUtilities.LogDebug("//Conn [{0}] LibManager:DisconnectClientLibFiles", sessionId);
				foreach (var lib in LibFiles)
				{
					if (lib.Value.Sessions != null && lib.Value.Sessions.Contains(sessionId))
					{
						lib.Value.Sessions.Remove(sessionId);
					}

					// A file with null or empty Sessions is removed here even if this session
					// never held it.
					if ((lib.Value.Sessions == null) || (lib.Value.Sessions.Count == 0))
					{
						ILibraryFile removedValue;
						if (LibFiles.TryRemove(lib.Key, out removedValue))
						{
							removedValue.Dispose();
						}
					}
				}
			}
		}

		internal static string[] GetLibrariesOnDisk()
		{
			return LibraryFile.GetLibraries();
		}

		/// <summary>
		/// Returns null when no library with that name is loaded; a null or empty name throws.
		/// </summary>
		public static Library FetchLibrary(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name", "Name of Library must not be null or empty");
			}

			ILibraryFile libFile;
			LibFiles.TryGetValue(name, out libFile);
			if (libFile == null)
			{
				return null;
			}
			return libFile.Library;
		}

		/// <summary>
		/// Same lookup as FetchLibrary(string), but returns the file instead of its Library; null
		/// means not loaded.
		/// </summary>
		public static ILibraryFile FetchLibraryFile(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name", "Name of Library must not be null or empty");
			}

			ILibraryFile libFile;
			LibFiles.TryGetValue(name, out libFile);
			return libFile;
		}

		/// <summary>
		/// Only a null or empty first name is rejected; an unknown name returns null.
		/// </summary>
		public static Library FetchLibrary(NameKey modelKey, Library library)
		{
			if (string.IsNullOrEmpty(modelKey.FirstName))
			{
				throw new ArgumentNullException("name", "Name of Library must not be null or empty");
			}

			// Handle the special case of fetching a simulation model. Since the client asks for the same 
			// simulation model over and over again, it is more efficient to return the first model found.
			if (library != null && modelKey.InSimulationNamespace && 
				library.KeyNamespace == NameKey.KeyNamespace.Simulation)
			{
				return library;
			}

			ILibraryFile libFile;
			// The key's FirstName picks the library, with case ignored.
			if (!LibFiles.TryGetValue(modelKey.FirstName, out libFile))
			{
				return null;
			}

			return libFile.Library;
		}

		/// <summary>
		/// Finds a specific library or the library list in the simulation and returns it to the client as one or 
		/// more ItemMsgs
		/// </summary>
		/// <param name="nameKey">The model nameKey</param>
		/// <param name="cleanItems">The ItemMsgs being returned to the client</param>
		/// <param name="work">The UnitOfWorkMsg from the client</param>
		/// <param name="sessionId">The sessionId</param>
		/// <param name="syncInit"> if true, initiate all libraries synchronously, else, otherwise</param>
		/// <returns>Task that completes when initial bin-file libraries are compiled </returns>
		public static Task FetchLibrary(NameKey nameKey, List<ItemMsg> cleanItems, UnitOfWorkMsg work, int sessionId, bool syncInit)
		{
			Task initLibTask = null;

			// Only keys in the library namespace wait for the bin files; simulation keys go on at
			// once.
			if (nameKey.InLibraryNamespace)
				WaitForBinFileCreation();

			// Empty means fetch the header list of libraries in the simulation
			if (String.IsNullOrEmpty(nameKey.OriginalKey))
			{
				// The header list path is the only one that can start library initialization, so
				// it is the only path that returns a task that is not already complete.
				initLibTask = AssembleLibraries(cleanItems, sessionId, syncInit);
				work.ItemType = "Libraries";
			}
			else // Handle fetching the model contents of a library
			{
				// When the library is not loaded, the null-conditional call adds no items and
				// leaves work as it was.
				FetchAndOpenLibrary(sessionId, nameKey.FirstName)?.AssembleLibrary(nameKey, cleanItems, work);

			}
			return initLibTask ?? Task.CompletedTask;
		}

		//Wait for the png bin files to be created to work around a race condition with the client wanting to fetch 
		//a model library with an icon property (i.e., a class) before the png files are all there.
		private static void WaitForBinFileCreation()
		{
			var la = ServiceProvider.Instance.GetService<SimCentral.Server.Repository.Interfaces.ILibraryRepository>();
			// When no completion source is registered, there is nothing to wait for.
			if (la.IsBinFilesCreated == null)
				return;
			// If the bounded wait returns before completion, the check below throws.
			la.IsBinFilesCreated.Task.WaitMax(30000, 600000);
			if (!la.IsBinFilesCreated.Task.IsCompleted)
				throw new ApplicationException("Took too long waiting for bin files to be created");
		}

		/// <summary>
		/// Finds a specific model to the client and returns it to the client as an ItemMsgs
		/// </summary>
		/// <param name="handleKey">The handleKey being used to identify the model</param>
		/// <param name="cleanItems">The ItemMsgs being returned to the client</param>
		/// <param name="work">The UnitOfWorkMsg from the client</param>
		/// <param name="sessionId">The sessionId</param>
		public static void FetchLibrary(HandleKey handleKey, List<ItemMsg> cleanItems, UnitOfWorkMsg work, int sessionId)
		{
			// A handle without a library throws ApplicationException before any lookup is made.
			Library lib = handleKey.Library
				?? throw new ApplicationException("FetchLibrary: lib is null");
			FetchAndOpenLibrary(sessionId, lib.Name).AssembleLibrary(handleKey, cleanItems, work);
		}

		// This method checks the 'open' status and opens the library if the sessionId
		// is not already added to the list of sessions in the LibFile.
		// We need this check because we do not want to open the same library twice - i.e., addd two library paths in the same list.
		internal static ILibraryFile FetchAndOpenLibrary(int sessionId, string name)
		{
			ILibraryFile libraryFile = FetchLibraryFile(name);
			// Returns null when the name is not loaded. Open runs only for a session that is not
			// yet in the file's list, so repeated fetches by one session open it once.
			if ((libraryFile != null) && !libraryFile.Sessions.Contains(sessionId))
			{
				libraryFile.Open(sessionId);
			}
			return libraryFile;
		}

		/// <summary>
		/// True only when the name is a key in LibFiles, ignoring case; files that exist only on
		/// disk count as not open.
		/// </summary>
		public static bool IsLibOpen(string libName)
		{
			if (string.IsNullOrEmpty(libName))
			{
				throw new ArgumentNullException("libName", "Name of Library must not be null or empty");
			}

			return LibFiles.ContainsKey(libName);
		}

		/// <summary>
		/// Imports the library stream from client.
		/// </summary>
		/// <param name="sessionId">The session id.</param>
		/// <param name="importLibraryName">Name of the import library. For import type Steady State, this name
		/// MUST match the name of library that was previously exported (the file name)</param>
		/// <param name="importLibraryStream">The import library stream.</param>
		/// <returns></returns>
		public static ILibraryFile ImportLibrary(int sessionId, string importLibraryName, Stream importLibraryStream)
		{
			ILibraryFile retVal = null;

			if (string.IsNullOrEmpty(importLibraryName))
			{
				throw new ArgumentException("Import library name is empty");
			}

			// A null stream returns null without error and without touching LibFiles.
			if (importLibraryStream != null)
			{
				// need to dispose ILibraryFile if error occurs
				ILibraryFile libFile = null;
				bool pass = false;

				try
				{
					libFile = new LibraryFile(importLibraryName);
					libFile.Import(sessionId, importLibraryStream);
					// TryAdd fails when a library with that name is already loaded; the new file
					// is then disposed in the finally block.
					pass = LibFiles.TryAdd(importLibraryName, libFile);

					if (pass)
					{
						// Held for every open session before compiling, so the new library stays
						// loaded for all of them and not only for the importer.
						HoldForOpenSessions(libFile);
						WorkInProgress updates = new WorkInProgress();
						libFile.CompileAndValidateAllModels(updates);
						retVal = libFile;
						Library library = libFile.Library;
						var libPrimaryKeys = new List<String>();

						// Gather Library Children Primary keys so that we can let all libraries know about the new library primary keys
						GatherLibraryChildrenPrimaryKeys(libPrimaryKeys, library);
						// The other libraries are revalidated against the new keys, so models,
						// assays, blends and fluid types that depend on those keys get new
						// revisions in the same update.
						GatherAndValidateModelsInAllLibraries(libPrimaryKeys, updates);
						GatherAndValidateAssaysInAllLibraries(libPrimaryKeys, updates);
						GatherAndValidateBlendAssaysAndBlendsInAllLibraries(libPrimaryKeys, updates);
						SessionService.SendUpdate(updates);
						// Cleared so the finally block leaves the file alone; the file now belongs
						// to LibFiles.
						libFile = null;
					}
				}
				finally
				{
					// Disposal happens only when the file never entered LibFiles, either because
					// the import threw or because TryAdd found the name taken. Once the file is
					// added, a later exception leaves it loaded.
					if (libFile != null && !pass)
					{
						libFile.Dispose();
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Appends the full keys of children in five groups: models, fluid types, curve types, cut
		/// set types, then assay types. A child that implements more than one of these interfaces
		/// appears once per group.
		/// </summary>
		private static void GatherLibraryChildrenPrimaryKeys(List<String> primaryKeyList, Library library)
		{
			primaryKeyList.AddRange(
				from l in library.Children.OfType<ILmModelBase>() select l.PrimaryKey.FullName);
			primaryKeyList.AddRange(
				from l in library.Children.OfType<IFluidType>() select l.PrimaryKey.FullName);
			primaryKeyList.AddRange(
				from l in library.Children.OfType<ICurveType>() select l.PrimaryKey.FullName);
			primaryKeyList.AddRange(
				from l in library.Children.OfType<ICutSetType>() select l.PrimaryKey.FullName);
			primaryKeyList.AddRange(
				from l in library.Children.OfType<IAssayType>() select l.PrimaryKey.FullName);
		}

		//	Model compilation and validation of child models of each library depends on the model / assay /  etc types in all libraries.
		// Therefore:
		//      1) compile all children of all libraries (models, assaytypes, blend assays, etc...) against all children of all libraries
		//	2) Gather up the models with non-null lmModel.CompileCache.InitialValueModel.ValueCache to throw it into the ValidationCache.Validate method
		//	Zip through the collection and cache the results in the updates
		private static void GatherAndValidateModelsInAllLibraries(IEnumerable<String> primaryKeyList, WorkInProgress work)
		{
			// A HashSet, so a model reached through several keys is validated only once.
			var models = new HashSet<LmModelBase>();
			foreach (var primaryKeyString in primaryKeyList)
			{
				GatherModelsForValidationInLibraries(new PrimaryKey(primaryKeyString), work, models);
			}
			
			ModelManager.ValidateModels(models, work);
		}

		/// <summary>
		/// Gathers, for each key, the assay types, blends and fluid types the libraries return for
		/// it, then bumps and marks each one exactly once.
		/// </summary>
		private static void GatherAndValidateAssaysInAllLibraries(IEnumerable<String> primaryKeyList, WorkInProgress work)
		{
			var assayTypes = new HashSet<IAssayType>();
			var blends = new HashSet<IBlend>();
			var fluidTypes = new HashSet<IFluidType>();
			foreach (var primaryKeyString in primaryKeyList)
			{
				GatherAssaysAndBlendsForValidationInLibraries(new PrimaryKey(primaryKeyString), assayTypes, blends, fluidTypes);
			}

			ValidateAssayTypes(work, assayTypes);
			ValidateBlends(work, blends);
			ValidateFluidTypes(work, fluidTypes);
		}

		/// <summary>
		/// Uses its own sets, separate from GatherAndValidateAssaysInAllLibraries, so a blend or
		/// fluid type found by both calls has its revision raised twice in one operation.
		/// </summary>
		private static void GatherAndValidateBlendAssaysAndBlendsInAllLibraries(IEnumerable<String> primaryKeyList, WorkInProgress work)
		{
			var blendAssays = new HashSet<IBlendAssay>();
			var blends = new HashSet<IBlend>();
			var fluidTypes = new HashSet<IFluidType>();
			foreach (var primaryKeyString in primaryKeyList)
			{
				GatherBlendsAssaysForValidationInLibraries(new PrimaryKey(primaryKeyString), blendAssays, blends, fluidTypes);
			}

			ValidateBlendAssays(work, blendAssays);
			ValidateBlends(work, blends);
			ValidateFluidTypes(work, fluidTypes);
		}

		/// <summary>
		/// Each assay type gets a revision bump and regenerated data, and is marked dirty so it
		/// goes out in the update.
		/// </summary>
		private static void ValidateAssayTypes(WorkInProgress work, HashSet<IAssayType> assayTypes)
		{
			//	Should be mandatory validation
			foreach (var assayType in assayTypes)
			{
				assayType.Revision++;
				assayType.GenerateAssayDataBasedOnValidItemMessage();
				work.AddDirtyItem(assayType);
			}
		}

		/// <summary>
		/// Raising the revision and marking dirty is all that is done here; it is what makes
		/// clients refetch the blend.
		/// </summary>
		private static void ValidateBlends(WorkInProgress work, HashSet<IBlend> blends)
		{
			//	Should be mandatory validation
			foreach (var blend in blends)
			{
				blend.Revision++;
				work.AddDirtyItem(blend);
			}
		}

		/// <summary>
		/// Same step as ValidateBlends, applied to fluid types.
		/// </summary>
		private static void ValidateFluidTypes(WorkInProgress work, HashSet<IFluidType> fluidTypes)
		{
			//	Should be mandatory validation
			foreach (var fluidType in fluidTypes)
			{
				fluidType.Revision++;
				work.AddDirtyItem(fluidType);
			}
		}

		/// <summary>
		/// Same step as ValidateBlends, applied to blend assays.
		/// </summary>
		private static void ValidateBlendAssays(WorkInProgress work, HashSet<IBlendAssay> blendAssays)
		{
			//	Should be mandatory validation
			foreach (var blendAssay in blendAssays)
			{
				blendAssay.Revision++;
				work.AddDirtyItem(blendAssay);
			}
		}

		/// <summary>
		/// Besides loaded library names, "References" and "Shapes" always count as taken. Files
		/// that exist only on disk are not checked here.
		/// </summary>
		public static bool ContainsName(string name)
		{
			if (LibFiles.Keys.Any(t => String.Equals(name, t, StringComparison.OrdinalIgnoreCase)) ||
				"References".Equals(name, StringComparison.OrdinalIgnoreCase) ||
				"Shapes".Equals(name, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the live list as a read-only view, so later adds and removes are visible through
		/// it.
		/// </summary>
		public static IReadOnlyList<Library> SimulationLibraries 
		{  
			get {  return simulationLibraries;  } 
		}

		/// <summary>
		/// A loaded file is removed, moved, and added again under the new name. A file that is not
		/// loaded is moved on disk through a temporary LibraryFile that is disposed afterwards.
		/// </summary>
		internal static void MoveLibrary(int sessionId, string oldName, string newName)
		{
			if (InvalidNewLibraryName(oldName, ref newName))
				return;

			ILibraryFile oldLibFile = null;
			try
			{
				if (LibFiles.TryRemove(oldName, out oldLibFile))
				{
					oldLibFile.Move(sessionId, newName);
					// When TryAdd fails, the throw skips the assignment below, so the finally
					// block disposes the moved file, which is then loaded under neither name.
					if (!LibFiles.TryAdd(newName, oldLibFile))
						throw new ArgumentException("There is already a library or simulation with the name {0}. Please select another name.".FormatWith(newName), "newName");
				}
				else
				{
					using (oldLibFile = new LibraryFile(oldName))
						oldLibFile.Move(sessionId, newName);
				}
				// Cleared on success so the finally block does not dispose a file that now sits in
				// LibFiles, or one the using block already disposed.
				oldLibFile = null;
			}
			finally
			{
				if (oldLibFile != null)
					oldLibFile.Dispose();
			}
		}

		/// <summary>
		/// Trims newName in place for the caller. Returns true, meaning nothing to do, when the
		/// trimmed name equals the old one exactly. A rename that only changes case, such as
		/// "process" to "Process", skips the reserved, existing-name and length checks; otherwise
		/// ContainsName would find the old name itself.
		/// </summary>
		private static bool InvalidNewLibraryName(string oldName, ref string newName)
		{
			if (String.IsNullOrWhiteSpace(newName))
				throw new ArgumentNullException("newName");
			
			newName = newName.Trim();

			if (oldName.Equals(newName, StringComparison.Ordinal))
				return true;

			if (!oldName.Equals(newName, StringComparison.OrdinalIgnoreCase))
			{
				ValidateForSimulationLibrary(newName);
				ValidateForExistingLibName(newName);
				ValidateForLibNameLength(newName);
			}
			return false;
		}

		/// <summary>
		/// "Models" is reserved in any casing.
		/// </summary>
		private static void ValidateForSimulationLibrary(string newName)
		{
			if (newName.Equals("Models", StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("{0} is a reserved name for libraries. Please select another name.".FormatWith(newName), "newName");
		}

		/// <summary>
		/// Checks names that are loaded or reserved first, then asks the library and simulation
		/// repositories whether "&lt;name&gt;.simx" exists.
		/// </summary>
		private static void ValidateForExistingLibName(string newName)
		{
			ValidateForExistingFile(newName);
			var newNameWithExt = newName + ".simx";
			var libRepo = ServiceProvider.Instance.GetService<SimCentral.Server.Repository.Interfaces.ILibraryRepository>();
			var simRepo = ServiceProvider.Instance.GetService<ISimulationRepository>();
			if (libRepo.Exist(newNameWithExt) || simRepo.Exist(newNameWithExt))
				throw new ArgumentException("There is already a library or simulation with the name {0}. Please select another name.".FormatWith(newName), "newName");
		}

		/// <summary>
		/// Joins the library directory with "&lt;name&gt;.libx"; a length equal to MaxPathLength is
		/// rejected as well as any longer one.
		/// </summary>
		private static void ValidateForLibNameLength(string newName)
		{
			var lenPath = Path.Combine(ServiceProvider
				.Instance.GetService<IRepositoryEnvironment>().LibraryDirectory, newName + ".libx").Length;
			if (lenPath >= FileManagement.MaxPathLength)
				throw new ArgumentException(
					"Library fully qualified name must be less than {0} characters. Please select another name.".FormatWith(FileManagement.MaxPathLength),
					"newName");
		}

		private static void ValidateForExistingFile(string newName)
		{
			if (ContainsName(newName))
				throw new ArgumentException("There is already a library or simulation with the name {0}. Please select another name.".FormatWith(newName));
		}

		/// <summary>
		/// Keys are gathered while the library is still loaded; after the file is deleted,
		/// dependents are revalidated against keys that no longer resolve, references are updated,
		/// and the work is sent. A name that is not loaded is only deleted on disk, with no
		/// revalidation or update.
		/// </summary>
		public static void DeleteLibrary(int sessionId, string name)
		{
			ILibraryFile libFile;
			var found = LibFiles.TryGetValue(name, out libFile);
			var libPrimaryKeyList = new List<String>();
			if (found)
			{
				Library library = libFile.Library;
				GatherLibraryChildrenPrimaryKeys(libPrimaryKeyList, library);
				DeleteLibraryFile(sessionId, name);
				WorkInProgress work = new WorkInProgress();
				GatherAndValidateModelsInAllLibraries(libPrimaryKeyList, work);
				GatherAndValidateAssaysInAllLibraries(libPrimaryKeyList, work);
				GatherAndValidateBlendAssaysAndBlendsInAllLibraries(libPrimaryKeyList, work);
				library.UpdateReference(PropagationReason.SubModelNotAvailableInAReference);
				SessionService.SendUpdate(work);
			}
			else
			{
				DeleteLibraryFile(sessionId, name);
			}
		}

		/// <summary>
		/// A loaded file deletes itself and is then removed and disposed. Otherwise a temporary
		/// LibraryFile does the delete and is disposed by the using block.
		/// </summary>
		internal static void DeleteLibraryFile(int sessionId, string name)
		{
			ILibraryFile libFile;
			if (LibFiles.TryGetValue(name, out libFile))
			{
				libFile.Delete(sessionId);
				if (LibFiles.TryRemove(name, out libFile))
				{
					libFile.Dispose();
				}
			}
			else
			{
				using (libFile = new LibraryFile(name))
					libFile.Delete(sessionId);
			}
		}

		///<summary>Exports the specified library.</summary>
		/// <param name="sessionId">The sessionId</param>
		///<param name="libName">Name of the library.</param>
		///<param name="exportFormat">The export format.</param>
		///<param name="stream">The stream for the file.</param>
		public static void ExportLibrary(int sessionId, string libName, string exportFormat, Stream stream)
		{
			ILibraryFile libFile;
			// Uses the loaded instance when there is one; otherwise a temporary LibraryFile
			// exports from disk and is disposed afterwards.
			if (LibFiles.TryGetValue(libName, out libFile))
			{
				libFile.Export(sessionId, exportFormat, stream);
			}
			else
			{
				using (libFile = new LibraryFile(libName))
					libFile.Export(sessionId, exportFormat, stream);
			}
		}

		/// <summary>
		/// Runs creates, then deletes, then updates, so a library created in this same message can
		/// be updated in the same call.
		/// </summary>
		public static void UpdateFromUnitOfWork(int sessionId, UnitOfWorkMsg work, WorkInProgress updates)
		{
			CreateLibraries(sessionId, work);
			DeleteLibraries(sessionId, work);
			UpdateLibraries(sessionId, work);
		}

		private static void CreateLibraries(int sessionId, UnitOfWorkMsg work)
		{
			// Only new items whose ItemType is "Library" are created; other new items are ignored
			// here.
			var libraryResults = work.NewItems?.Where(newItem => newItem.ItemType == "Library");

			if (libraryResults != null)
			{
				foreach (var newLibItem in libraryResults)
				{
					if (string.IsNullOrEmpty(newLibItem.Name))
					{
						// The generated name is written back into the message item, so the rest of
						// the handling sees it.
						newLibItem.Name = LibraryFile.FindNextName();
					}
					ILibraryFile libFile = LibManager.CreateLibrary(sessionId, newLibItem.Name);
					libFile.CreateLibrary(sessionId, newLibItem);
				}
			}
		}

		/// <summary>
		/// Picks the libraries to search by namespace. A non-simulation key searches every loaded
		/// file's library, skipping null ones, and every simulation library. A simulation key
		/// searches SimulationLibrary alone when it is set, and each simulation library when it is
		/// not.
		/// </summary>
		public static void GatherBlendsAssaysForValidationInLibraries(PrimaryKey primaryKey, HashSet<IBlendAssay> blendAssays, HashSet<IBlend> blends, HashSet<IFluidType> fluidTypes)
		{
			if (!primaryKey.InSimulationNamespace)
			{
				//  Non-simulation objects depend on other non-simulation objects 
				foreach (var lib in LibFiles.Values)
				{
					lib.Library?.GatherBlendAssaysBlendsAndFluidTypesForValidation(primaryKey, blendAssays, blends, fluidTypes);
				}

				foreach (var lib in SimulationLibraries)
				{
					lib.GatherBlendAssaysBlendsAndFluidTypesForValidation(primaryKey, blendAssays, blends, fluidTypes);
				}
			}
			else
			{ // Simulation Namespace
				if (SimulationLibrary != null)
				{
					// Simulation objects depend on non-Library objects               
					SimulationLibrary.GatherBlendAssaysBlendsAndFluidTypesForValidation(primaryKey, blendAssays, blends, fluidTypes);
				}
				else
				{ // for loading inner simulations - each single library is paired with its own simulation
				  // Simulation objects that are from the simulation library nest depend on themselves                
					foreach (var simLib in SimulationLibraries)
					{
						simLib.GatherBlendAssaysBlendsAndFluidTypesForValidation(primaryKey, blendAssays, blends, fluidTypes);
					}
				}
			}
		}

		/// <summary>
		/// Uses the same namespace rule as GatherBlendsAssaysForValidationInLibraries, but gathers
		/// assay types together with blends and fluid types.
		/// </summary>
		public static void GatherAssaysAndBlendsForValidationInLibraries(PrimaryKey primaryKey, HashSet<IAssayType> assayTypes, HashSet<IBlend> blends, HashSet<IFluidType> fluidTypes)
		{
			if (!primaryKey.InSimulationNamespace)
			{
				// Non-simulation objects depend on other non-simulation objects 
				foreach (var libraryFile in LibFiles.Values)
				{
					if (libraryFile.Library != null)
					{
						GatherBlendsAndAssays(primaryKey, assayTypes, blends, fluidTypes, libraryFile.Library);
					}
				}

				foreach (var library in SimulationLibraries)
				{
					GatherBlendsAndAssays(primaryKey, assayTypes, blends, fluidTypes, library);
				}
			}
			else
			{ // Simulation Namespace
				if (SimulationLibrary != null)
				{
					// Simulation objects depend on non-Library objects               
					GatherBlendsAndAssays(primaryKey, assayTypes, blends, fluidTypes, SimulationLibrary);
				}
				else
				{ // for loading inner simulations - each single library is paired with its own simulation
				  // Simulation objects that are from the simulation library nest depend on themselves                
					foreach (var simLib in SimulationLibraries)
					{
						GatherBlendsAndAssays(primaryKey, assayTypes, blends, fluidTypes, simLib);
					}
				}
			}
		}

		/// <summary>
		/// Collects assay types first, then blends and fluid types, from the one given library.
		/// </summary>
		private static void GatherBlendsAndAssays(PrimaryKey primaryKey, HashSet<IAssayType> assayTypes, HashSet<IBlend> blends, HashSet<IFluidType> fluidTypes, Library simLib)
		{
			simLib.GatherAssayTypesForValidation(primaryKey, assayTypes);
			simLib.GatherBlendsAndFluidTypesForValidation(primaryKey, blends, fluidTypes);
		}

		/// <summary>
		/// Uses the same namespace rule as the blend and assay gather methods, collecting models
		/// into the shared set.
		/// </summary>
		public static void GatherModelsForValidationInLibraries(PrimaryKey primaryKey, WorkInProgress work, HashSet<LmModelBase> models)
		{
			if (!primaryKey.InSimulationNamespace)
			{
				//  Non-simulation objects depend on other non-simulation objects 
				foreach (var libraryFile in LibFiles.Values)
				{
					libraryFile.Library?.GatherModelsForValidation(primaryKey, work, models);
				}

				foreach (var library in SimulationLibraries)
				{
					library.GatherModelsForValidation(primaryKey, work, models);
				}
			}
			else //Simulation namespace
			{ 
				if (SimulationLibrary != null)
				{
					// Simulation objects depend on non-Library objects               
					SimulationLibrary.GatherModelsForValidation(primaryKey, work, models);
				}
				else
				{ // for loading inner simulations - each single library is paired with its own simulation
				  // Simulation objects that are from the simulation library nest depend on themselves                
					foreach (var simLib in SimulationLibraries)
					{
						simLib.GatherModelsForValidation(primaryKey, work, models);
					}
				}
			}
		}

		/// <summary>
		/// In parallel mode each library fills its own WorkInProgress and calls SendUpdate
		/// concurrently. In sequential mode compile and send are timed separately for each library.
		/// LibFiles.Values is a copy taken when it is read, so files added later are not compiled
		/// by this call.
		/// </summary>
		public static void CompileAndValidateAllLibraries(bool syncInit = false)
		{
			LoadingLibsStartup = true;
			if (ServerManaers?.ExperimentalFeatures?.IsExperimentalFeatureOn("ParallelOff_CompileAndValidateAllModels") == true)
			{
				syncInit = true;
			}

			if (!syncInit)
			{
				Parallel.ForEach(LibFiles.Values, libFile =>
				{
					var work = new WorkInProgress();
					libFile.CompileAndValidateAllModels(work);
					SessionService.SendUpdate(work);
				});
			}
			else
			{
				foreach (var libFile in LibFiles.Values)
				{
					WorkInProgress work;
					using (LogUtilities.DiagBenchmarkReport.Measure.Block("Compile and Validate library"))
					using (LogUtilities.DiagBenchmarkNoisy.Measure.Block("Compile and Validate library: " + libFile.FileName))
					{
						work = new WorkInProgress();
						libFile.CompileAndValidateAllModels(work);
					}

					using (LogUtilities.DiagBenchmarkReport.Measure.Block("Lib SendUpdate"))
					using (LogUtilities.DiagBenchmarkNoisy.Measure.Block("Lib SendUpdate: " + libFile.FileName))
						SessionService.SendUpdate(work);

				}
			}
		}

		private static void DeleteLibraries(int sessionId, UnitOfWorkMsg work)
		{
			// Only removed items of type "Library" are deleted; each one goes through
			// DeleteLibrary with its revalidation.
			var libraryResults = work.RemovedItems?.Where(b => b.ItemType == "Library");

			if (libraryResults != null)
			{
				foreach (var libItem in libraryResults)
				{
					DeleteLibrary(sessionId, libItem.Name);
				}
			}
		}

		private static void UpdateLibraries(int sessionId, UnitOfWorkMsg work)
		{
			if (work.DirtyItems != null)
			{
				// Every dirty item is looked up by its Name whatever its type; names that are not
				// loaded are skipped.
				foreach (var dirtyLibItem in work.DirtyItems)
				{
					ILibraryFile libFile = FetchLibraryFile(dirtyLibItem.Name);
					libFile?.UpdateLibrary(sessionId, dirtyLibItem);
				}
			}
		}

		/// <summary>
		/// Does nothing unless the old name is loaded. Keys are gathered before and after the move,
		/// so revalidation covers children under both names; references are updated last.
		/// </summary>
		public static void RenameLibrary(int sessionId, string oldLibName, string newLibName, WorkInProgress workInProgress)
		{
			ILibraryFile libFile;
			if (LibFiles.TryGetValue(oldLibName, out libFile))
			{
				var primaryKeyList = new List<String>();

				Library library = libFile.Library;
				AddRanges(primaryKeyList, sessionId, oldLibName, newLibName, library);
				
				library.RenameLibrary(oldLibName, newLibName, workInProgress);
				libFile.Update(0, null);

				GatherAndValidateModelsInAllLibraries(primaryKeyList, workInProgress);
				GatherAndValidateAssaysInAllLibraries(primaryKeyList, workInProgress);
				GatherAndValidateBlendAssaysAndBlendsInAllLibraries(primaryKeyList, workInProgress);
				library.UpdateReference(PropagationReason.SubModelNotAvailableInAReference);
			}
		}

		private static void AddRanges(List<string> primaryKeyList, int sessionId, string oldLibName, string newLibName, Library library)
		{
			//	Gather the list of primary keys that we are deleting, renaming, or adding
			primaryKeyList.AddRange(
				from l in library.Children.OfType<ILmModelBase>() select l.PrimaryKey.FullName);
			primaryKeyList.AddRange(
				from l in library.Children.OfType<IFluidType>() select l.PrimaryKey.FullName);
			primaryKeyList.AddRange(
				from l in library.Children.OfType<ICurveType>() select l.PrimaryKey.FullName);
			primaryKeyList.AddRange(
				from l in library.Children.OfType<ICutSetType>() select l.PrimaryKey.FullName);
			primaryKeyList.AddRange(
				from l in library.Children.OfType<IAssayType>() select l.PrimaryKey.FullName);

			// The move happens between the two gathers, so the second set of keys is read from the
			// children after MoveLibrary has run.
			MoveLibrary(sessionId, oldLibName, newLibName);

			primaryKeyList.AddRange(
				from l in library.Children.OfType<ILmModelBase>() select l.PrimaryKey.FullName);
			primaryKeyList.AddRange(
				from l in library.Children.OfType<IFluidType>() select l.PrimaryKey.FullName);
			primaryKeyList.AddRange(
				from l in library.Children.OfType<ICurveType>() select l.PrimaryKey.FullName);
			primaryKeyList.AddRange(
				from l in library.Children.OfType<ICutSetType>() select l.PrimaryKey.FullName);
			primaryKeyList.AddRange(
				from l in library.Children.OfType<IAssayType>() select l.PrimaryKey.FullName);
		}

		public static LmModelBase GetLibraryModel(UnitOfWorkMsg work)
		{
			// The key is built from the message's namespace and name key; its FirstName picks the
			// library file.
			var primaryKey = new PrimaryKey(work.Namespace, work.NameKey);

			var libFile = FetchLibraryFile(primaryKey.FirstName);
			if (libFile != null)
			{
				ISimObject simObject;
				libFile.Library.PrimaryKeyDictionary.TryGetValueFromName(primaryKey, out simObject);
				// An object that is found but is not an LmModelBase also yields null.
				return simObject as LmModelBase;
			}
			else
			{
				// When no library file matches, this fallback reads SimulationLibrary if it is set.
				if (primaryKey.InSimulationNamespace && SimulationLibrary != null && SimulationLibrary.KeyNamespace == NameKey.KeyNamespace.Simulation)
				{
					// It could also be a simulation model - for inner simulations. In this case, only the
					// top level simulation child will have the NameKey.KeyNamespaces.Simulation.
					return GetValueFromName(primaryKey, SimulationLibrary, SourceSimulationLibrary) as LmModelBase;
				}
			}

			// If no library is found then return null
			return null;
		}
		
		/// <summary>
		/// A loaded library file handles the update itself. Otherwise a simulation-namespace key
		/// falls back to SimulationLibrary, which must itself be in the simulation namespace. Null
		/// means neither applied.
		/// </summary>
		public static WorkInProgress UpdateLibrary(int sessionId, UnitOfWorkMsg work)
		{
			LoadingLibsStartup = false;
			var primaryKey = new PrimaryKey(work.Namespace, work.NameKey);
			var libFile = FetchLibraryFile(primaryKey.FirstName);
			if (libFile != null)
			{
				return libFile.UpdateLibrary(sessionId, work, primaryKey);
			}
			else
			{
				if (primaryKey.InSimulationNamespace && SimulationLibrary != null && SimulationLibrary.KeyNamespace == NameKey.KeyNamespace.Simulation)
				{   // It could also be a simulation model - for inner simulations. In this case, only the top level simulation child will have the NameKey.KeyNamespaces.Simulation.
					return UpdateLibrary(sessionId, work, primaryKey, SimulationLibrary, SourceSimulationLibrary);
				}
			}

			// If no library is found then return null
			return null;
		}

		/// <summary>
		/// Always returns a WorkInProgress and never null; it stays empty when library is null or
		/// the model is not found. The model is updated and clients are notified before
		/// compilation, and compilation is skipped for icon reorder updates.
		/// </summary>
		public static WorkInProgress UpdateLibrary(int sessionId, UnitOfWorkMsg work, PrimaryKey primaryKey, Library library, Library sourceLibrary = null)
		{
			WorkInProgress updates = new WorkInProgress();
			if (library != null)
			{
				var model = GetValueFromName(primaryKey, library, sourceLibrary);

				if (model != null)
				{
					UpdateFromUnitOfWorkVisitor.Update(model, work);
					SessionService.NotifyClients(library, work);

					if (!work.IsModelIconReorderUpdateInLib())
					{
						LibraryFile.CompileLibrary(work, primaryKey, model, updates);
					}
				}
			}
			return updates;
		}

		/// <summary>
		/// Looks in library first and only then in sourceLibrary; the result is null when neither
		/// has the key or when sourceLibrary is null.
		/// </summary>
		private static ISimObject GetValueFromName(PrimaryKey primaryKey, Library library, Library sourceLibrary)
		{
			ISimObject simObject;

			if (!library.PrimaryKeyDictionary.TryGetValueFromName(primaryKey, out simObject))
			{
				if (sourceLibrary != null)
				{
					sourceLibrary.PrimaryKeyDictionary.TryGetValueFromName(primaryKey, out simObject);
				}
			}
			return simObject;
		}

		/// <summary>
		/// No source library is passed, so the model is looked up in library alone; the result is
		/// sent to clients right away.
		/// </summary>
		public static void UpdateLibraryWithoutCompilation(int sessionId, UnitOfWorkMsg work, Library library)
		{
			var primaryKey = new PrimaryKey(work.Namespace, work.NameKey);
			var updates = UpdateLibrary(sessionId, work, primaryKey, library);
			SessionService.SendUpdate(updates);
		}

		/// <summary>
		/// Starts or joins initialization, then adds one item per library file on disk. Loaded
		/// libraries also carry their description, modified status and drag-drop warning modes. The
		/// returned task is the initialization task, which may still be compiling.
		/// </summary>
		internal static Task AssembleLibraries(List<ItemMsg> items, int sessionId, bool syncInit)
		{
			AssembleLibrariesValidateInputs(items);

			// For older clients, where we're required to wait for all libs to open before progressing.
			// iff syncInit  == true (e.g.: calling AssembleAsync with IsInitLibrary==True)
			var initLibTask = (syncInit) ? Initialize(sessionId)
				: InitializeAsync(sessionId);

			// Null while the modified set is not known yet, in which case every StatusMsg is
			// empty.
			var modifiedProductLibs = GetModifiedProductLibsSync();

			var libs = GetLibrariesOnDisk();

			foreach (var libName in libs)
			{
				var libItem = MakeLibraryItem(libName);

				var libraryFile = GetLibraryFile(libName);
				// Libraries on disk that are not loaded get only a name, type and revision.
				if ((libraryFile != null) && (libraryFile.Library.Description != null))
				{
					libItem.Strings = MakeDescAndStatusMsgs(libraryFile, modifiedProductLibs, libName);
				}

				//Adding new modes of Process, FluidFlow and Dynamics for client.
				//based on iftrue and OR operator property of modes e.g: (Process.IsTrue||Dynamics.IsTrue||FluidFlow.IsTrue)
				var isLibToBeRetrieved = (libraryFile?.Library.ModesForModelDragDropWarning != null) && 
					(libraryFile.Library.ModesForModelDragDropWarning.Process
					|| libraryFile.Library.ModesForModelDragDropWarning.FluidFlow || libraryFile.Library.ModesForModelDragDropWarning.Dynamics);

				// Bools are attached only when at least one of the three modes is set; otherwise
				// the item carries no Bools.
				if (isLibToBeRetrieved)
				{
					libItem.Bools = MakeWarningModesForModelDragDropMsgs(libraryFile);
				}

				items.Add(libItem);
			}

			return initLibTask;
		}

		/// <summary>
		/// libName is lower-cased before the lookup, so "Process" matches a stored "process".
		/// </summary>
		private static Dictionary<string, string> MakeDescAndStatusMsgs(ILibraryFile libraryFile, HashSet<string> stdLibModList, string libName)
		{
			return new Dictionary<string, string>
			{
				{ "Description", libraryFile.Library.Description},
				{ "StatusMsg", (stdLibModList?.Contains(libName.ToLowerInvariant()) == true) ? StdLibModMsg : string.Empty}
			};
		}

		private static Dictionary<string, bool> MakeWarningModesForModelDragDropMsgs(ILibraryFile libraryFile)
		{
			return new Dictionary<string, bool>
			{
				{ "Process", libraryFile.Library.ModesForModelDragDropWarning.Process},
				{ "FluidFlow", libraryFile.Library.ModesForModelDragDropWarning.FluidFlow },
				{ "Dynamics", libraryFile.Library.ModesForModelDragDropWarning.Dynamics },
			};
		}

		/// <summary>
		/// Every library header starts at revision 1.
		/// </summary>
		private static ItemMsg MakeLibraryItem(string libName)
		{
			return new ItemMsg
			{
				Name = libName,
				ItemType = "Library",
				ObjectRevision = 1
			};
		}

		private static ILibraryFile GetLibraryFile(string libName)
		{
			// Matches Library.Name ordinally and case-sensitively, unlike the key lookup in
			// LibFiles, and returns the first match.
			var libraryFile = LibFiles.Values
														.FirstOrDefault(file => file.Library.Name.Equals(libName, StringComparison.Ordinal));
			return libraryFile;
		}

		private static void AssembleLibrariesValidateInputs(List<ItemMsg> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items", "items cannot be null in AssembleLibraries");
			}
		}

		/// <summary>
		/// Returns null when no loaded library has this ObjectId; SingleOrDefault throws if two
		/// loaded libraries share it.
		/// </summary>
		public static Library FindLibrary(long handle)
		{
			return LibFiles.Values.Where(file => file.Library.ObjectId == handle).Select(file => file.Library).SingleOrDefault();
		}

		/// <summary>
		/// An empty libNames means every loaded library. Names that are not loaded are skipped, and
		/// the simulation library's models are added last. The map goes from a port type string to
		/// connection model names.
		/// </summary>
		public static IDictionary<string, List<string>> GetPortToConnectionModelMap(ISet<string> libNames, ILibrary simLibrary)
		{
			var portToConnectionModelMap = new Dictionary<string, List<string>>();
			var libsToGetConnectionModelMap = new List<string>();
			libsToGetConnectionModelMap.AddRange((libNames.Count != 0) ? libNames : LibFiles.Keys);

			GetConnectionModelsFromLibraries(libsToGetConnectionModelMap, portToConnectionModelMap);
			if (simLibrary != null)
			{
				GetConnectionModelsFromSimulationLibrary(simLibrary, portToConnectionModelMap);
			}

			return portToConnectionModelMap;
		}

		private static void GetConnectionModelsFromLibraries(IEnumerable<string> libsToGetConnectionModelMap, IDictionary<string, List<string>> portToConnectionModelMap)
		{
			foreach (var libName in libsToGetConnectionModelMap)
			{
				var library = FetchLibrary(libName);
				if (library != null)
				{
					GetConnectionModels(library.Children.OfType<LmModelBase>(), portToConnectionModelMap);
				}
			}
		}

		private static void GetConnectionModelsFromSimulationLibrary(ILibrary simLibrary, IDictionary<string, List<string>> portToConnectionModelMap)
		{
			GetConnectionModels(simLibrary.Children.OfType<LmModelBase>(), portToConnectionModelMap);
		}

		private static void GetConnectionModels(IEnumerable<LmModelBase> models, IDictionary<string, List<string>> portToConnectionModelMap)
		{
			// Only connection models count, and only through port templates whose model type key
			// they accept.
			foreach (var item in models.Where(item => item.IsConnectionModel))
			{
				foreach (var portTemplate in item.PortTemplateDictionary)
				{
					if (portTemplate.ModelTypeKey != null && item.CanUseAsConnectionModel(portTemplate.ModelTypeKey.OriginalKey))
					{
						AddPortAndModels(item, portToConnectionModelMap, portTemplate);
					}
				}
			}
		}

		private static void AddPortAndModels(ISimObject model, IDictionary<string, List<string>> portToConnectionModelMap,
			ILmModelBase portTemplate)
		{
			// Library models are listed by original full name and others by name; ports use the
			// full original key for library types and the last name otherwise. A name already
			// listed for a port is not added again.
			var modelName = (model.KeyNamespace == NameKey.KeyNamespace.Library) ? model.OriginalFullName : model.Name;
			var portStringFormat = (portTemplate.ModelTypeKey.keyNamespace == NameKey.KeyNamespace.Library) ?
				portTemplate.ModelTypeKey.OriginalKey : portTemplate.ModelTypeKey.LastName;

			if (!portToConnectionModelMap.ContainsKey(portStringFormat))
			{
				portToConnectionModelMap.Add(portStringFormat, new List<string> { modelName });
			}
			else
			{
				var componentModels = portToConnectionModelMap[portStringFormat];
				if (!componentModels.Contains(modelName))
				{
					componentModels.Add(modelName);
				}
			}
		}

		/// <summary>
		/// Returns INVALID both when the library has no license entry, in which case userMessage is
		/// empty, and when the feature is licensed. A real id comes back only when that library's
		/// feature is not licensed.
		/// </summary>
		public static CalnoRa.Lic.Id LibraryInBreach(string lib, ISimSessionInternal simSessionInternal, out string userMessage)
		{
			CalnoRa.Lic.Id licCode;
			if (!LicenseOfLibrary.TryGetValue(lib, out licCode))
			{
				userMessage = string.Empty;
				return CalnoRa.Lic.Id.INVALID;
			}
			else
			{
				if (!simSessionInternal.IsFeatureLicensedWithThrottle(licCode, out userMessage))
					return licCode;
				else
					return CalnoRa.Lic.Id.INVALID;
			}
		}

		/// <summary>
		/// Several libraries share one id, so a missing license affects all of them together.
		/// </summary>
		public static readonly IReadOnlyDictionary<string, CalnoRa.Lic.Id> LicenseOfLibrary = new Dictionary<string, CalnoRa.Lic.Id>(StringComparer.OrdinalIgnoreCase)
		{
			{ "steamlib", CalnoRa.Lic.Id.REL_STEAM },
			{ "renewables", CalnoRa.Lic.Id.REL_STEAM },
			{ "wastewater", CalnoRa.Lic.Id.REL_STEAM },
			{ "cwLib", CalnoRa.Lic.Id.REL_CWATER },
			{ "transient flow", CalnoRa.Lic.Id.REL_CWATER },
			{ "flarelib", CalnoRa.Lic.Id.REL_FLARE },
			{ "process", CalnoRa.Lic.Id.REL_ENG },
			{ "ratebased", CalnoRa.Lic.Id.REL_ENG },
			{ "membrane", CalnoRa.Lic.Id.REL_ENG },
			{ "heat transfer", CalnoRa.Lic.Id.REL_ENG },
			{ "regression", CalnoRa.Lic.Id.REL_ENG },
			{ "batch", CalnoRa.Lic.Id.REL_ENG },
			{ "adsorption", CalnoRa.Lic.Id.REL_ENG },
		};

		/// <summary>
		/// Filled on first read of ResStdLibs and reused after that; setting it to null makes the
		/// next read parse the manifest again.
		/// </summary>
		internal static IReadOnlyDictionary<string, StdLib> InternalResStdLibsCache;

		// Gets a map of library manifest names to (file) paths
		public static IReadOnlyDictionary<string, StdLib> ResStdLibs => InternalResStdLibsCache ?? (InternalResStdLibsCache = GetStdLibListFromManifest());

		/// <summary>
		/// Reads the embedded manifest, splits it on Environment.NewLine, drops blank lines, and
		/// turns each "path|hash" line into a StdLib. A line with no '|' throws at stdlib[1], and
		/// two paths with the same file name make ToDictionary throw.
		/// </summary>
		private static Dictionary<string, StdLib> GetStdLibListFromManifest()
		{
			using (var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("SimCentral.Server.LibraryManagement.StandardLibraries.txt") ??
					throw new InvalidOperationException("Could not find resource: SimCentral.Server.LibraryManagement.StandardLibraries.txt")))
			{
				return reader
					.ReadToEnd()
					.Split(new string[] { Environment.NewLine, }, StringSplitOptions.RemoveEmptyEntries)
					.Where(b => b.Trim().Length > 0)
					.Select(b => b.Split('|'))
					.Select(StdLibFilename)
					.ToDictionary(GetLibSmallName, b => b, StringComparer.OrdinalIgnoreCase);
			}
		}

		/// <summary>
		/// The key is the lower-cased file name without extension; for example, a path ending in
		/// "Process.bin" gives "process".
		/// </summary>
		private static string GetLibSmallName(StdLib b) => (Path.GetFileNameWithoutExtension(b.Path) ?? string.Empty).ToLowerInvariant();

		private static StdLib StdLibFilename(string[] stdlib) => new StdLib()
		{
			Path = stdlib[0],
			Md5Hash = stdlib[1]
		};

		// Gets the library manifest names of the "Product" libs
		public static IEnumerable<string> FilterResProductLibKeys() =>
			ResStdLibs.Where(b => b.Value.Path.Contains($@"DataFiles\Product\Library")).Select(b => b.Key);

		/// <summary>
		/// WaitingForActivation means no result has been set yet, so the answer is null instead of
		/// blocking; otherwise it waits and returns the set.
		/// </summary>
		public static HashSet<string> GetModifiedProductLibsSync()
		{
			if (ModifiedProductLibs.Task.Status != TaskStatus.WaitingForActivation)
				return ModifiedProductLibs.Task.WaitMax().Result;

			return null;
		}

		/// <summary>
		/// Returns true when the set is still unknown or the name was just added, and false when it
		/// was already present. The same set instance is modified and then published through a new
		/// source that is already completed.
		/// </summary>
		public static bool UpdateModifiedProductLibs(string libraryName)
		{
			HashSet<string> libraryNames = GetModifiedProductLibsSync();

			// If its null, modified libs are still unknown
			if (libraryNames == null)
				return true;
			
			if (!libraryNames.Contains(libraryName))
			{
				libraryNames.Add(libraryName.ToLowerInvariant());
				ModifiedProductLibs = new TaskCompletionSource<HashSet<string>>();
				ModifiedProductLibs.SetResult(libraryNames);
				return true;
			}

			return false;
		}


		/// <summary>
		/// Keys compare ordinally and case-sensitively; it is a plain Dictionary with no lock.
		/// </summary>
		private static IDictionary<String, HashSet<LmModelBase>> modelsForValidationInLibraries = new Dictionary<String, HashSet<LmModelBase>>(StringComparer.Ordinal);
		
		/// <summary>
		/// Example: an earlier call stored set S under "X". A call with newName "X" and oldName "Y"
		/// stores the caller's set under "Y", removes S, and merges S's models not named "X" into
		/// the caller's set, which is also the one now stored under "Y".
		/// </summary>
		public static void AddModelsForValidationInLibraries(string newName, string oldName, HashSet<LmModelBase> models)
		{
			#region Adding old model key
			if (!modelsForValidationInLibraries.ContainsKey(oldName))
			{
				modelsForValidationInLibraries.Add(oldName, models);
			}
			#endregion Adding old model key

			#region Removing new model key
			HashSet<LmModelBase> strConnModel;
			if (modelsForValidationInLibraries.ContainsKey(newName))
			{
				if (modelsForValidationInLibraries.TryGetValue(newName, out strConnModel))
				{
					// Finding newName removes its stored entry before the other models in that
					// set are merged into the caller's models.
					modelsForValidationInLibraries.Remove(newName);
					foreach (var item in strConnModel.Where(b => !b.Name.Equals(newName, StringComparison.Ordinal)))
					{
						models.Add(item);
					}
				}
			}
			#endregion Removing new model key
		}
	}
}
