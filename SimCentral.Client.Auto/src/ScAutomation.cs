using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Scripting.Interface;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using System.Threading.Tasks;
using System.Reflection;
using Ixvoto.Utilities;
using SimCentral.Client.Test.API.Export;
using SimCentral.Client.Test.API;
using SimCentral.Client.Test.API.Manager;

namespace SimCentral.Client.Auto
{
    /// <summary>
    /// <see cref="SimCentral.Scripting.Interface.ISimCentral"/> implements the C# Scripting API for the SimCentral Client.
    /// To create an <code>ISimCentral</code> instance, use the <code>Connect</code> or <code>ConnectWithOptions</code> methods.
    /// The <code>Disconnect</code> method releases the connection.
    /// </summary>
    public class ScAutomation : IServiceProvider, ISimCentral
    {
        const string ConfigJson = "config.json";
        const string Server = "server";
        const string Timeout = "timeout";

        private readonly SimCentral.Client.Test.API.Export.Environment environment;
        private readonly IDictionary<Type, IAutomationManager> svcs;

        /// <summary>
        /// Returns a copy of all of the options set globaly for this instance of ISimCentral.
        /// </summary>
        public ApiOptions ApiOptions
        {
            get { return ApiOptionsSupport.ApiOptions; }
        }

        /// <summary>
        /// Gets session Id for this instance.
        /// </summary>
        public int SessionId { get; private set; }

        private ScAutomation(SimCentral.Client.Test.API.Export.Environment environment)
        {
            this.environment = environment;
            // One manager instance per interface is created with each connection and reused by
            // every later GetService call.
            this.svcs = new Dictionary<Type, IAutomationManager>
            {
                {typeof(IDiagramManager), new DiagramManagerExport() },
                {typeof(IConnectorManager), new ConnectorManagerExport() },
                {typeof(ICopyPasteManager), new CopyPasteManagerExport() },
                {typeof(IFlowsheetManager), new FlowsheetManagerExport() },
                {typeof(IHelpersManager), new HelpersManagerExport() },
                {typeof(ILibraryManager), new LibraryManagerExport() },
                {typeof(IModelManager), new ModelManagerExport() },
                {typeof(IOptimizationSetManager), new OptimizationSetManagerExport() },
                {typeof(IParameterManager), new ParameterManagerExport()},
                {typeof(IScenarioManager), new ScenarioManagerExport() },
                {typeof(ISimulationManager), new SimulationManagerExport() },
                {typeof(ISnapshotManager), new SnapshotManagerExport() },
                {typeof(ITagCollectionManager), new TagCollectionManagerExport() },
                {typeof(IVariableManager), new VariableManagerExport() },
                {typeof(IVariableReferenceManager), new VariableReferenceManagerExport() },
                {typeof(IThermoDiagramManager), new ThermoDiagramManagerExport() },
                {typeof(IScriptClientLogManager), new ScriptClientLogManager() } };
        }

        /// <summary>
        /// Retrieves a service of type T from the service container.
        /// </summary>
        public T GetService<T>() where T : IAutomationManager
        {
            IAutomationManager obj;

            // Lookup uses the exact interface type as the key; asking for a concrete manager class
            // or an unregistered interface returns default(T), which is null for reference types.
            return svcs.TryGetValue(typeof(T), out obj) ? (T)obj : default(T);
        }

        /// <summary>
        /// Gets the service object of the specified type.
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        /// <returns>A service object of type serviceType or null if there is no service object of type serviceType.</returns>
        public object GetService(Type serviceType)
        {
            IAutomationManager obj;

            return svcs.TryGetValue(serviceType, out obj) ? obj : null;
        }

        /// <summary>
        /// Gets the service object of a type implementing SimCentral.Scripting.Interface.IAutomationManager.
        /// </summary>
        /// <param name="typeName">name of the type. It will always be appended to "SimCentral.Scripting.Interface."</param>
        /// <returns>A service object of the specified type name.</returns>
        public object GetService(string typeName)
        {
            Type t = typeof(IAutomationManager);
            // The type name is resolved only inside the assembly that defines IAutomationManager,
            // so a namespace-qualified or unknown name returns null instead of throwing.
            Type scriptType = t.Assembly.GetType($"{t.Namespace}.{typeName}");

            if (scriptType == null) return null;

            IAutomationManager obj;

            return svcs.TryGetValue(scriptType, out obj) ? obj : null;
        }

        /// <summary>
        /// Set the parameters for the ISimCentral instance.
        /// </summary>
        /// <param name="apiOptionsJson">It can be an instance of the <code>SimCentral.Scripting.Interface.ApiOptions</code> class or
        ///  any object with property names equal to one or more of the <code>SimCentral.Scripting.Interface.ApiOptions</code> class.</param>
        public void SetOptions(object apiOptionsJson)
        {
            SetOptionsInternal(apiOptionsJson, -1);
        }

        internal static void SetOptionsInternal(object param, int defaultTimeout)
        {
            // A fresh ApiOptions collects the caller's settings first, so logging is configured
            // from the new values before they are merged into the global options.
            var optionsSetting = new ApiOptions();

            // An ApiOptions instance is copied directly; any other non-null object is matched by
            // property name; null leaves everything unset.
            var options = param as ApiOptions;
            if (options != null)
            {
                ApiOptionsSupport.UpdateFrom(optionsSetting, options);
            }
            else if (param != null)
            {
                ApiOptionsSupport.UpdateFromApiOptionLike(optionsSetting, param);
            }

            // The config-file timeout applies only when the caller supplied none, and -1 marks "no
            // default", so SetOptions never overrides an existing global timeout with a file
            // value.
            if(!optionsSetting.Timeout.HasValue && defaultTimeout != -1 ) optionsSetting.Timeout = defaultTimeout;

            if (!string.IsNullOrEmpty(optionsSetting.LogLevel))
            {
                LogConfigurationUtilities.SetLogLevel(optionsSetting.LogLevel);
            }
            if (!string.IsNullOrEmpty(optionsSetting.LogFile))
            {
                string fileName = LogConfigurationUtilities.GetLogFilePath(Path.GetFullPath(optionsSetting.LogFile));

                // Reset our logger
                LogUtilities.ResetLogger(new TextWriterLogger(new StreamWriter(fileName, true), null));

                // The doubled braces leave a literal {0} in the interpolated string, so the value
                // is filled in by the logger's format arguments.
                LogUtilities.LogInfo($"Option LogFile set to '{{0}}'", fileName);
                
            }
            if (optionsSetting.EnableApiLogging.HasValue)
            {
                SetApiLogging(optionsSetting.EnableApiLogging.Value);
                LogUtilities.LogInfo($"Option EnableAPILogging set to {{0}}", optionsSetting.EnableApiLogging.Value);
            }

            if (!string.IsNullOrEmpty(optionsSetting.ClientApp))
            {
                LogUtilities.LogInfo($"ClientApp name: '{{0}}'", optionsSetting.ClientApp);
            }

            // Only the merged settings are copied into the shared global options; this assumes
            // UpdateFrom skips unset values, so omitted options keep their previous global values.
            ApiOptionsSupport.UpdateFrom(ApiOptionsSupport.ApiOptions, optionsSetting);

            LogUtilities.LogInfo($"Option DefaultTimeout set to {{0}}", ApiOptionsSupport.ApiOptions.Timeout);
        }

        /// <summary>
        /// Connects to SimCentral using default options for any not specified in the parameter.
        /// </summary>
        /// <param name="optionsJson">It can be an instance of the <code>SimCentral.Scripting.Interface.ApiOptions</code> class or
        /// any object with property names equal to one or more of the <code>SimCentral.Scripting.Interface.ApiOptions</code> class.
        /// </param>
        /// <returns>An object implementing the <code>SimCentral.Scripting.Interface.ISimCentral</code> interface.</returns>
        public static async Task<object> ConnectWithOptions(object optionsJson)
        {
            // CreateScAutomation is already awaited, so wrapping its result in Task.FromResult
            // only hands the same object back.
            return await Task.FromResult(await CreateScAutomation(GetConfigJson(), optionsJson));
        }

        /// <summary>
        /// An alias for <code>ConnectWithOptions(null)</code>.
        /// </summary>
        /// <returns></returns>
        public static async Task<object> Connect()
        {
            return await ConnectWithOptions(null).ConfigureAwait(false);
        }

        /// <summary>
        /// Closes the connection on object created by ScAutomation.Connect or ScAutomation.ConnectWithOptions.
        /// </summary>
        public async Task<object> Disconnect()
        {
            // Only the environment is disconnected; the manager instances and the global options
            // stay as they are.
            return await environment.Disconnect(null).ConfigureAwait(false);
        }


        static async Task<object> CreateScAutomation(Dictionary<string, dynamic> configJson, object optionsJson)
        {
            Ixvoto.Utilities.EnvironmentVariables.SetDefaultValuesIfUnspecified();

            var env = new SimCentral.Client.Test.API.Export.Environment();

            await env.SetupEnvironment(configJson[Server]);

            await env.RedirectClientLog(null).ConfigureAwait(false);

            // Options are applied only after the environment is set up and the client log
            // redirected, so the log file and level chosen here take effect from this point on.
            SetOptionsInternal(optionsJson, (int)configJson[Timeout]);
            SimCentral.Client.Test.API.Export.Environment.Scripting = true;

            return new ScAutomation(env) { SessionId = env.GetSessionId() };
        }

        internal static Dictionary<string, dynamic> GetConfigJson()
        {
            // API logging is switched on before the config file is read, so connection setup is
            // logged until the caller's EnableApiLogging option says otherwise.
            SetApiLogging(true);

            // config.json is read from the directory of this assembly, not the working directory;
            // a missing file throws FileNotFoundException.
            var fileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, ConfigJson);

            // Each top-level entry is kept as a dynamic JToken, so later casts such as the timeout
            // to int happen at runtime and throw if the value has the wrong type.
            var entries = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(fileName)).Cast<KeyValuePair<string, JToken>>();

            var dict = entries.ToDictionary(kv => kv.Key, kv => (dynamic)kv.Value);

            // The "server" section is flattened to a string-to-object dictionary of each value's
            // text, so a non-object "server" entry throws an invalid cast here before any
            // connection is attempted.
            dict[Server] = ((JObject)dict[Server]).Cast<KeyValuePair<string, JToken>>().ToDictionary(kv => kv.Key, kv => (object)kv.Value.ToString());
            return dict;
        }

        static void SetApiLogging(bool enableApiLogging)
        {
            // The diagnostics flag in app settings and the logger's flag are set together so the
            // two stay in step.
            AppSettingsManager.AppSettings.EnableDiagnosticsFlag("DiagScripting", enableApiLogging);
            LogUtilities.DiagScripting.IsDiagnosticFlagsOn = enableApiLogging;
        }
    }
}
