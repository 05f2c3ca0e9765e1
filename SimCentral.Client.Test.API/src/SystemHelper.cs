using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;
using SimCentral.Client.Utilities;
using static Ixvoto.Utilities.Logging.LogUtilities;
using Newtonsoft.Json;
using System.Diagnostics;
using System.IO;

namespace SimCentral.Client.Test.API
{
    /// <summary>
    /// Process-wide facade for the headless or scripting client, built lazily through Instance;
    /// construction connects to the server and blocks until the initial lists are loaded.
    /// </summary>
    internal class SystemHelper
    {
        private readonly IClientDataAccess clientDataAccess;
        private readonly Dictionary<Type, IHelper> typeToInstanceMapper;
        /// <summary>
        /// Kept across Disconnect, so only the first instance in a process redirects logging to a
        /// new file.
        /// </summary>
        private static bool staticInitialized;

        /// <summary>
        /// Replaced in Disconnect, so the next access builds and connects a fresh instance; a failed connect is not
        /// kept either (PublicationOnly), so the next access tries again.
        /// </summary>
        public static Lazy<SystemHelper> Instance { get; private set; } = new Lazy<SystemHelper>(() => new SystemHelper(), System.Threading.LazyThreadSafetyMode.PublicationOnly);
        /// <summary>
        /// Must be set before Instance is first read, because the constructor reads it once.
        /// </summary>
        public static bool Scripting { get; set; }
        public ApiOptions ApiOptions { get { return ApiOptionsSupport.ApiOptions; } }

        private SystemHelper()
        {
            // Set before any other ServerFactory use so that ClientCallbacks is blockable, which
            // EnsureReady casts to.
            ServerFactory.SetClientCallbackFactory(new BlockableClientCallbacksFactory());

            MefBootstrap.InitializeMef();
            ApiOptionsSupport.UpdateFrom(ApiOptionsSupport.ApiOptions, ApiOptionsSupport.Filter(null));
            clientDataAccess = ServerFactory.ClientDataAccess;
            SetClientDataAccessScriptingApiOptions();

            // A non-empty options string means the Scripting flag was set, so the headless log
            // file is skipped.
            if (!string.IsNullOrEmpty(clientDataAccess.ScriptingApiOptions))
            LogUtilities.WriteLine("Initialize for Scripting - Session ID: {0}", clientDataAccess.SessionId);
            else
            {
                if (!staticInitialized)
                {
                    staticInitialized=true;
                    // The random suffix gives each headless process its own log file, created in
                    // the current directory.
                    string log_name = Path.GetFullPath( "headless_client_" + Guid.NewGuid().ToString() + ".log.txt" );
                    LogUtilities.LogInfo( "Client log filename: {0}", log_name );
                    // The replaced logger is disposed right away, so it must not be used after
                    // this line.
                    ILogger old_logger = LogUtilities.SwitchLogger(new TextWriterLogger(new StreamWriter(log_name, append: false)));
                    ((IDisposable)old_logger).Dispose();
                    LogUtilities.WriteLine("Initialize for Headless - Session ID: {0}", clientDataAccess.SessionId);
                }
                else
                {
                    LogUtilities.LogInfo("SystemHelper.  Already initialized");
                }

                var process = Process.GetCurrentProcess();
                LogUtilities.LogInfo("Client PID: {0}, Host name: {1}", process.Id, process.ProcessName);

            }

           clientDataAccess.IsUiLess = true;

            // Left unset, the client keeps its own polling interval.
            if (ApiOptions.ServerPollingTimeInMilliSec != null)
            {
                clientDataAccess.ServerPollingTimeInMilliSec = (int)ApiOptions.ServerPollingTimeInMilliSec;
            }

            clientDataAccess.Connect();

            var compositionContainer = ServiceProvider.GetService<CompositionContainer>(ServiceProvider.Instance);
            // A manager whose parts each carry [ExportManager] is exported once per part, as the same
            // shared instance: it is registered once.
            typeToInstanceMapper = compositionContainer.GetExportedValues<IHelper>().Distinct().ToDictionary(helper => helper.GetType());

           EnsureReady();
        }

        private void SetClientDataAccessScriptingApiOptions()
        {
            clientDataAccess.ScriptingApiOptions = Scripting ? JsonConvert.SerializeObject(ApiOptionsSupport.ApiOptions) : string.Empty;
        }

        public int GetSessionId() => clientDataAccess.SessionId;

        private void EnsureReady()
        {
            // The list calls run on a worker thread, while this thread blocks below until results
            // arrive.
            Task.Run(
                () =>
               {
                   clientDataAccess.ListLibraries();
                   clientDataAccess.ListVariableTypes();
                   clientDataAccess.ListSims();

                   ServiceProvider.GetService<IMonitoringService>(ServiceProvider.Instance).SetupMonitorForDatabanks(ServiceProvider.GetService<ILibraryComponentBankRepository>(ServiceProvider.Instance));
               }
            );

            var callback = (IBlockableClientCallbacks)clientDataAccess.ClientCallbacks;
            // Blocking is switched on after the lists are requested; Waiter.WaitForResult then
            // holds this thread until it returns.
            callback.Block();

            Waiter.WaitForResult(clientDataAccess, (ISimulation)null, ApiOptions);
        }

        public Task<object> GetSimCentralInfo()
        {
            return Task.FromResult<object>(
                new
                {
                    clientDataAccess.Version,
                    clientDataAccess.ThermoVersion,
                    Helpers = typeToInstanceMapper.Keys.Select(d=>d.FullName)
                });
        }

        /// <summary>
        /// ConvertTo for callers that do not ask whether the input was an array.
        /// </summary>
        internal static T[] ConvertTo<T>(dynamic items)
        {
            return ConvertTo<T>(items, out bool _);
        }

        /// <summary>
        /// This is to get around a bug in IronPython where enumerables are passed back into IronPython as COM objects
        ///     (Which do not work well with most operations, including indexing.)
        /// </summary>
        internal static T[] ConvertTo<T>(dynamic items, out bool inputIsArray)
        {
            // Null means the input could not be read as an array, so it is treated as one item.
            dynamic enumerablePossibility = ConvertToNetArray<T>(items);
            if (enumerablePossibility == null)
            {
                inputIsArray = false;
                // A single value is wrapped as a one-element array and inputIsArray reports false.
                return new T[]{ items };
            }

            inputIsArray = true;
            return enumerablePossibility;
        }

        // We are using these forms because using `params T` screws up the dynamic time compile into ETOs
        // But, we also need it to be dynamic so it can be inputted with IronPython objects and reconverted correctly
        /// <summary>
        /// This is to get around a bug in IronPython where enumerables are passed back into IronPython as COM objects
        ///     (Which do not work well with most operations, including indexing.)
        /// </summary>
        internal static T[] ConvertToNetArray<T>(dynamic items)
        {
            try
            {
                return ConvertToNetArrayPrivate<T>(ref items);
            }
            catch
            {
                return null;
            }
        }

        private static T[] ConvertToNetArrayPrivate<T>(ref dynamic items)
        {
            // Python iterables become a .NET array first; other inputs are checked as they are.
            IEnumerable<dynamic> enumerable = HelperPython.ConvertPythonIterableToDotNetList(items);
            if (enumerable != null)
                items = enumerable.ToArray();
            if (!items.GetType().IsArray)
                return null;

            // An array already of type T is returned as is, not copied.
            if(items is T[] T_array)
                return T_array;
            var converted = new T[items.Length];
            for (var i = 0; i < converted.Length; ++i)
                converted[i] = (T)items[i];

            return converted;
        }

        public Task<object> Disconnect()
        {
            // Disconnect comes before the MEF container is disposed, while the client services are
            // still alive.
            clientDataAccess.Disconnect();
            MefBootstrap.DisposeContainer();

            ServerFactory.Reset();
            Instance = new Lazy<SystemHelper>(() => new SystemHelper(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

            return Task.FromResult<object>(false);
        }

        /// <summary>
        /// The one argument a manager method takes, holding the call's options (the global options
        /// updated from those given) as apiOptions; the caller adds its parameters to it.
        /// </summary>
        public dynamic UpdateApiOptions(object apiOptions)
        {
            dynamic input = new System.Dynamic.ExpandoObject();
            input.apiOptions = ApiOptionsSupport.Filter(apiOptions);
            return input;
        }

        public T GeHelper<T>() where T : IHelper
        {
            // Throws KeyNotFoundException when no helper of exactly type T was exported.
            return (T)typeToInstanceMapper[typeof(T)];
        }
    }
}
