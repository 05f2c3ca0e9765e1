/*
 * Builds one MEF composition container from the given assemblies plus those of the addins found by
 * AddinsManager, and publishes it through ServiceProvider.Instance. InitializeMef reads assembly
 * names and feature ids from its arguments or the app settings, Initialize takes them as lists,
 * and both end in TryInitialize, which creates the bootstrap, composes the addins and their
 * manager into it, then requests the "OnStartup" exports so those parts are created at once. Each
 * assembly's parts are filtered: a part is dropped if its name is black-listed, if its
 * SimCentralFeature id is not enabled, or if its SimCentralSetting value is false. Once Instance
 * is set, later initialization calls build nothing; DisposeContainer clears Instance and disposes
 * the container.
 */
#region using System, ...

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixvoto.Utilities.Logging;

#endregion

namespace Ixvoto.Utilities.DependencyContainer
{
    public sealed class MefBootstrap : IServiceProvider, IDisposable
    {
        public CompositionContainer Container { get; private set; }

        internal MefBootstrap(IEnumerable<Assembly> assemblies, IEnumerable<string> enabledFeatures, HashSet<string> blackListedParts)
        {
            // Null arguments become empty collections, so the catalog filters below need no null
            // checks.
            if (enabledFeatures == null) enabledFeatures = new string[0];
            if (blackListedParts == null) blackListedParts = new HashSet<string>(0);
            SetContainer(assemblies, enabledFeatures, blackListedParts);

            // Exports the bootstrap as IServiceProvider and the container under its own type and
            // as ICompositionService, so parts can import them.
            var batch = new CompositionBatch();
            batch.AddExportedValue<IServiceProvider>(this);
            batch.AddExportedValue(Container);
            batch.AddExportedValue<ICompositionService>(Container);

            Container.Compose(batch);
        }

        private void SetContainer(IEnumerable<Assembly> assemblies, IEnumerable<string> enabledFeatures, HashSet<string> blackListedParts)
        {
            var catalogs = new AggregateCatalog();
            ContainerCreateAssemblies(assemblies, enabledFeatures, blackListedParts, catalogs);
            // The executing assembly is added after the given ones and is never filtered.
            catalogs.Catalogs.Add(new AssemblyCatalog(Assembly.GetExecutingAssembly()));
            // The true argument makes the container thread-safe.
            Container = new CompositionContainer(catalogs, true);
        }

        private static void ContainerCreateAssemblies(IEnumerable<Assembly> assemblies, IEnumerable<string> enabledFeatures, HashSet<string> blackListedParts, AggregateCatalog catalogs)
        {
            // Materialized once so each assembly's filter does not re-enumerate a lazy sequence
            // such as the concatenation built in TryInitialize.
            var enabledFeaturesList = enabledFeatures.ToList();

            foreach (var assembly in assemblies)
                catalogs.Catalogs.Add(CreateCatalog(enabledFeaturesList, blackListedParts, assembly));
        }

        private static FilteredCatalog CreateCatalog(IEnumerable<string> enabledFeatures, HashSet<string> blackListedParts, Assembly assembly)
        {
            // The black list is matched against the part definition's ToString(); the set that
            // TryInitialize gets from AddinsManager compares ignoring case.
            return (new AssemblyCatalog(assembly)).Filter(definition =>
                !blackListedParts.Contains(definition.ToString()) &&
                CheckFeatureFilteringDefinition(enabledFeatures, definition));
        }

        private static bool CheckFeatureFilteringDefinition(IEnumerable<string> enabledFeatures, ComposablePartDefinition definition)
        {
            return CheckFeatureFiltering(definition, enabledFeatures) && CheckSettingsFiltering(definition);
        }

        internal static bool CheckFeatureFiltering(ComposablePartDefinition definition, IEnumerable<string> enabledFeatures)
        {
            // Only the first SimCentralFeature export is examined; a part without one is kept, and
            // a part with one is kept only when its FeatureId is enabled, e.g. FeatureId "X"
            // passes for enabled {"X","Y"} but not for {"Y"}.
            var featureMark = definition.ExportDefinitions.FirstOrDefault(exportDefinition => exportDefinition.ContractName == "SimCentralFeature");
            return featureMark == null || enabledFeatures.Contains(featureMark.Metadata["FeatureId"]);
        }

        internal static bool CheckSettingsFiltering(ComposablePartDefinition definition)
        {
            var featureMark = definition.ExportDefinitions.FirstOrDefault(exportDefinition => exportDefinition.ContractName == "SimCentralSetting");
            // A part with a SimCentralSetting export is kept only when its SettingValue metadata
            // is true; the cast expects that metadata to be a bool.
            return featureMark == null || (bool)featureMark.Metadata["SettingValue"];
        }

        public static bool InitializeMef(string partsAssemblies = null, string features = null)
        {
            LogUtilities.LogInfo("Initializing MEF");

            // We already initialized MEF container, don't create a new one
            if (ServiceProvider.Instance != null)
                return true;

            var assemblies = new List<Assembly>();

            // An explicit argument wins over the MefPartsAssemblies app setting; only when both
            // are absent does initialization throw a configuration error.
            if (partsAssemblies == null)
                partsAssemblies = ConfigurationManager.AppSettings["MefPartsAssemblies"];

            if (partsAssemblies == null)
                throw new ConfigurationErrorsException("The MefPartsAssemblies application setting is missing.");

            // Names are separated by semicolons; a name that cannot be found, loaded or read as an
            // assembly image is logged and skipped, and loading goes on with the rest.
            foreach (string name in partsAssemblies.Split(';'))
            {
                try
                {
                    LogUtilities.LogInfo("Loading {0}".FormatWith(name));
                    assemblies.Add(Assembly.Load(name));
                }
                catch (FileNotFoundException ex)
                {
                    LogUtilities.LogError(ex, "Cannot load {0}".FormatWith(name));
                }
                catch (FileLoadException ex)
                {
                    LogUtilities.LogError(ex, "Cannot load {0}".FormatWith(name));
                }
                catch (BadImageFormatException ex)
                {
                    LogUtilities.LogError(ex, "Cannot load {0}".FormatWith(name));
                }
            }

            // With no argument and no ExperimentalFeatures setting, the empty string splits into a
            // single empty feature id.
            if (features == null)
                features = ConfigurationManager.AppSettings["ExperimentalFeatures"] ?? string.Empty;

            LogUtilities.LogInfo("Enabled Features : {0}".FormatWith(features));

            // TryInitialize rejects an empty list, so if no named assembly loads this ends in an
            // ArgumentException.
            return TryInitialize(assemblies, features.Split(';'));
        }

        /// <summary>
        /// Create the MefBootstrap, returns True if it's the first time it's called and False if the
        /// bootstrap was already loaded.
        /// </summary>
        public static bool TryInitialize(IEnumerable<Assembly> assemblies, IEnumerable<string> enabledFeatures = null)
        {
            if (assemblies == null) throw new ArgumentNullException("assemblies");
            if (!assemblies.Any()) throw new ArgumentException("assemblies list is empty");
            // Checked after argument validation, so a repeated call with a null or empty list
            // still throws rather than returning false.
            if (ServiceProvider.Instance != null)
            {
                LogUtilities.LogWarning("MEF container is already loaded");
                return false;
            }

            // The parameterless AddinsManager scans the Extensions folder beside this assembly and
            // also enables every addin's features in the app settings.
            var addins = new AddinsManager();
            // Addin assemblies are appended to the given ones; addin features are appended to the
            // caller's, or used alone when the caller passes none.
            var mefProvider = new MefBootstrap(
                assemblies.Concat(addins.Assemblies),
                enabledFeatures == null ? addins.GetEnabledFeatures() : enabledFeatures.Concat(addins.GetEnabledFeatures()),
                addins.GetBlackListedParts()
            );

            // Instance is set before the addin batch and startup services are composed, so parts
            // created from here on can reach the container through ServiceProvider.
            ServiceProvider.Instance = mefProvider;

            // Each addin is exported with its name as contract, and the manager itself as
            // IAddinsManager.
            var extraBatch = addins.GetCompositionBatch();
            extraBatch.AddExportedValue<IAddinsManager>(addins);
            mefProvider.Container.Compose(extraBatch);

            InstantiateStartupServices(mefProvider);
            return true;
        }

        private static void InstantiateStartupServices(MefBootstrap bootstrap)
        {
            try
            {
                // Requesting these exports is what creates the parts marked with
                // OnStartupServiceAttribute; the result is used here only for logging.
                var onStartUpServices = bootstrap.Container.GetExportedValues<IDisposable>("OnStartup");
                LogUtilities.LogDebug("OnStartup types: " + string.Join(",", onStartUpServices.Select(a => a.GetType().FullName)));
            }
            catch (ReflectionTypeLoadException)
            {
                LogUtilities.LogError("Could not get \"OnStartup\" types);");
                throw;
            }
            catch (CompositionException ex)
            {
                // A composition failure logs each root cause before being rethrown.
                LogRootCauses(ex);
                throw;
            }
        }

        // A method of its own: Mono's MEF has no RootCauses, and there only a method that reads it
        // fails to load.
        private static void LogRootCauses(CompositionException ex)
        {
            foreach (var rootCause in ex.RootCauses)
            {
                LogUtilities.LogError(rootCause);
            }
        }


        public static void Initialize(IEnumerable<string> assembliesName, IEnumerable<string> features)
        {
            if (assembliesName == null) throw new ArgumentNullException("assembliesName");

            // We already initialized MEF container, don't create a new one
            if (ServiceProvider.Instance != null)
            {
                LogUtilities.LogWarning("MEF container is already loaded");
                return;
            }

            // Assemblies that fail to load are logged and skipped as in InitializeMef; the boolean
            // result of TryInitialize is discarded.
            TryInitialize(CreateAssemblyList(assembliesName), features);
        }

        private static List<Assembly> CreateAssemblyList(IEnumerable<string> assembliesName)
        {
            var assemblies = new List<Assembly>();

            foreach (var assemblyName in assembliesName)
            {
                try
                {
                    CreateAssemblyListAdd(assemblyName, assemblies);
                }
                catch (FileNotFoundException ex)
                {
                    CreateAssemblyListError(ex, assemblyName);
                }
                catch (FileLoadException ex)
                {
                    CreateAssemblyListError(ex, assemblyName);
                }
                catch (BadImageFormatException ex)
                {
                    CreateAssemblyListError(ex, assemblyName);
                }
            }

            return assemblies;
        }

        private static void CreateAssemblyListError(Exception ex, string assemblyName)
        {
            LogUtilities.LogError(ex, "Cannot load {0}".FormatWith(assemblyName));
        }

        private static void CreateAssemblyListAdd(string assemblyName, List<Assembly> assemblies)
        {
            LogUtilities.LogInfo("Loading {0}".FormatWith(assemblyName));
            assemblies.Add(Assembly.Load(assemblyName));
        }

        public static void DisposeContainer()
        {
            if (ServiceProvider.Instance == null)
                throw new InvalidOperationException("Nothing to dispose.");

            var mefProvider = ServiceProvider.Instance as MefBootstrap;

            if (mefProvider == null)
                throw new InvalidOperationException("Trying to dispose a non MEF service provider ?");

            // Instance is cleared before disposal, so a new initialization can run afterwards.
            ServiceProvider.Instance = null;

            mefProvider.Dispose();
        }

        public object GetService(Type serviceType)
        {
            try
            {
                // An empty contract name selects the type's default contract; with several exports
                // the first returned is used, and null is returned when there is none. Any error
                // is logged and rethrown.
                var export = Container.GetExports(serviceType, null, string.Empty).FirstOrDefault();
                return export != null ? export.Value : null;
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        public void Dispose() { Dispose(true); }

        private void Dispose(bool disposing)
        {
            // The only caller, Dispose(), always passes true.
            if (!disposing)
                return;

            Container.Dispose();
            Container = null;
        }
    }
}
