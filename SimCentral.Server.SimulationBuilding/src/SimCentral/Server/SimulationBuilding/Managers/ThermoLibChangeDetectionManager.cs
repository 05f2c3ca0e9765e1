/*
 * Watches a user library folder for .lb1 and .cmp file changes. The folder comes from a THPServer
 * config file, and watching starts only after the message bus delivers
 * "ThermoTypeManager_Initialized". On each change it locks, counts the detection, and skips the
 * change if the simulation manager is busy. Otherwise it runs every thermo change handler, asks
 * the simulation manager to analyze and solve all simulations, then pushes the fluid library's
 * combo-box bank lists to clients. The ChangesDetected and ChangesProcessed counters differ by the
 * number of changes skipped as busy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;

namespace SimCentral.Server.SimulationBuilding.Managers
{
    /// <summary>
    /// Depends on <see cref="ThermoTypeManager" />, <see cref="IMessageBus"/>.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IBackgroundSession))]
    internal class ThermoLibChangeDetectionManager : FolderChangeDetector, IBackgroundSession
    {
        [NotNull]
        private readonly IMessageBus messageBus;
        /// <summary>
        /// This flag is set only inside the bus callback, after the watcher has started. It is
        /// rechecked under sync, so a repeated initialized message does not start the watch a
        /// second time.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// The imported handlers are copied into a list once, at construction.
        /// </summary>
        private readonly IReadOnlyCollection<IThermoChangeHandler> thermoChangeHandlers;

        internal int ChangesDetected { get; private set; }
        /// <summary>
        /// This counter is incremented even when refresh or notification threw, because both steps
        /// catch and log their own exceptions.
        /// </summary>
        internal int ChangesProcessed { get; private set; }

        /// <summary>
        /// This lock serializes starting the watcher and processing changes, so overlapping change
        /// notifications run one after another.
        /// </summary>
        private readonly object sync = new object();
        private ISimulationManager simManager;

        [ImportingConstructor]
        public ThermoLibChangeDetectionManager(
            [NotNull] IMessageBus messageBus,
            [ImportMany] IEnumerable<IThermoChangeHandler> thermoChangeHandlers)
        {
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(messageBus, nameof(messageBus));
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(thermoChangeHandlers, nameof(thermoChangeHandlers));

            this.messageBus = messageBus;
            this.thermoChangeHandlers = thermoChangeHandlers.ToList();
        }

        /// <summary>
        /// The manager is resolved on first use and then cached in the field.
        /// </summary>
        private ISimulationManager SimManager => simManager ??
                                                 (simManager =
                                                     ServiceProvider.Instance.GetService<ISimulationManager>());

        public void Initialize()
        {
            if (initialized)
            {
                return;
            }

            // This call only subscribes and returns at once. Other string messages are ignored.
            messageBus.Subscribe<string>(msg =>
            {
                if (msg != "ThermoTypeManager_Initialized")
                {
                    return;
                }

                lock (sync)
                {
                    if (initialized)
                    {
                        return;
                    }

                    base.Initialize(OnUserLibChange, GetThpServerUserLibWatchFolder(), ".lb1", ".cmp");
                    initialized = true;
                }
            });
        }

        /// <summary>
        /// Outside unit tests, the config file is looked for beside the entry assembly. In tests,
        /// or when there is no entry assembly, it falls back to the executing assembly's directory.
        /// If that directory is unknown, only the bare file name is used.
        /// </summary>
        private static string GetThpServerUserLibWatchFolder()
        {
            string thpConfigFilePath = null;

            if (!ExternalDllInterface.UnitTest && !EnvironmentContext.IsUnitTesting)
            {
                var entryAssembly = Assembly.GetEntryAssembly();
                string executablePath = null;
                if (entryAssembly != null)
                {
                    executablePath = Path.GetDirectoryName(entryAssembly.Location);
                }

                if (executablePath != null)
                {
                    thpConfigFilePath = Path.Combine(executablePath, "THPServer.dll.config");
                }
            }

            if (thpConfigFilePath == null)
            {
                thpConfigFilePath = Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty,
                    "THPServer.dll.config");
            }

            return ThpServerHelper.GetThpServerUserLibFolderFromConfig(thpConfigFilePath);
        }

        private void OnUserLibChange()
        {
            lock (sync)
            {
                ChangesDetected++;
                // A change seen while the manager is busy is not queued. It appears only in
                // ChangesDetected.
                if (SimManager.IsBusy())
                {
                    LogUtilities.LogWarning("Thermo file change detection bypassed because Simulation Manager is busy");
                    return;
                }

                CompileAnalyzeAndSolveAllSimulations();
                NotifyClientEditorsOfFluidLibraryChanges();
                ChangesProcessed++;
            }
        }

        /// <summary>
        /// Handlers run before the solve. An exception from any handler skips the remaining
        /// handlers and the solve, and is only logged.
        /// </summary>
        private void CompileAnalyzeAndSolveAllSimulations()
        {
            try
            {
                foreach (var handler in thermoChangeHandlers)
                {
                    handler.RefreshOnThermoDataChange(SimManager);
                }

                // The field is already filled here because OnUserLibChange read SimManager before
                // calling this method.
                simManager.AnalyzeAndSolveAllSimulationsWhenThPServerUserLibChanged();
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
            }
        }

        private void NotifyClientEditorsOfFluidLibraryChanges()
        {
            try
            {
                NotifyClientEditorsOfFluidLibraryChangesActual();
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
            }
        }

        private void NotifyClientEditorsOfFluidLibraryChangesActual()
        {
            // Each appended line has the form "fluidName|itemName|banks", one line per combo-box
            // display item of each fluid type.
            var sb = new StringBuilder();
            var library = LibManager.FetchLibraryFile("fluids")?.Library;
            
            // With no fluids library, or one without children, nothing is sent to clients.
            if (library?.Children == null)
            {
                return;
            }

            foreach (var simObject in library.Children)
            {
                var fluidType = simObject as IFluidType;
                if (fluidType == null)
                {
                    continue;
                }

                foreach (var child in fluidType.Children)
                {
                    if (!(child is IFluidDisplayItem item) ||
                        item.Control != FluidDisplayItemTemplateControlType.ComboBox)
                    {
                        continue;
                    }

                    var aria = FluidType.BuildAvailableBankList(item.Bank);
                    sb.AppendLine("{0}|{1}|{2}".FormatWith(fluidType.Name, item.Name, aria));
                }
            }

            var keyValue = sb.ToString();
            // The message is still sent when no combo-box items were found. In that case the value
            // is an empty string.
            NotifyClientsOfLibChange(library, "LibAvailableList", keyValue);
        }

        private void NotifyClientsOfLibChange(ILibrary library, string keyName, string keyValue)
        {
            // The message marks the library as a single dirty item that carries one string entry,
            // keyName mapped to keyValue.
            UnitOfWorkMsg msg = new UnitOfWorkMsg()
            {
                Namespace = NamespaceKey.NamespacePrefix.Lib,
                NameKey = string.Empty,
                ItemType = "FluidType",
                DirtyItems = new ItemMsg[]
                {
                    new ItemMsg()
                    {
                        Name = library.Name,
                        ItemType = "Library",
                        Strings = new Dictionary<string, string>()
                        {
                            { keyName, keyValue }
                        }
                    }
                }
            };

            simManager.Communication.NotifyClients(library, msg);
        }
    }
}
