/*
 * Backs the debug pane. It lists the experimental feature switches and shows the active library,
 * the selected simulation and server progress. Feature ids come from reflecting over
 * SimCentralFeature attributes on the exported types of loaded assemblies that are neither dynamic
 * nor in the GAC. Each toggle updates an in-memory set and rewrites the ExperimentalFeatures app
 * setting. Property-changed events from the main layout and the library manager are relayed as
 * change notifications for the pane's own derived properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Interfaces;

namespace SimCentral.Client.Shell.Debug
{
    [Export]
    [ExcludeFromCodeCoverage]
    public class DebugPaneViewModel : IxvotoViewModelBase
    {
        private readonly IMainLayoutViewModel mainLayoutViewModel;
        private readonly ILibraryManager libraryManager;
        /// <summary>
        /// Built once at construction, so features from assemblies loaded afterwards are not
        /// listed.
        /// </summary>
        public IList<ExperimentalFeatureViewModel> FeaturesInfo { get; private set; }
        /// <summary>
        /// Seeded with Debug, which the feature list excludes, so the saved setting always keeps
        /// Debug.
        /// </summary>
        private HashSet<string> enabledFeatures;
        
        [ImportingConstructor]
        public DebugPaneViewModel(
            IExperimentalFeatures experimentalFeature, 
            IMainLayoutViewModel mainLayoutViewModel, 
            IClientDataModel clientDataModel)
        {
            this.mainLayoutViewModel = mainLayoutViewModel;
            libraryManager = clientDataModel.LibraryManager;
            FeaturesInfo = GetExperimentalFeatureViewModels(experimentalFeature).ToList();
            // Must follow the FeaturesInfo assignment, since the enabled set is seeded from each
            // item's IsOn.
            InitEnabledFeatures();
            InitEvents();
        }

        private void InitEnabledFeatures()
        {
            enabledFeatures = new HashSet<string>(FeaturesInfo.Where(d => d.IsOn).Select(d => d.Name)) {"Debug"};
        }

        private void InitEvents()
        {
            mainLayoutViewModel.PropertyChanged += MainLayoutViewModelOnPropertyChanged;
            libraryManager.PropertyChanged += LibraryManagerOnPropertyChanged;
        }
        private IEnumerable<ExperimentalFeatureViewModel> GetExperimentalFeatureViewModels(IExperimentalFeatures experimentalFeature)
        {
            // Read inside-out: assemblies are filtered, their exported types gathered, attribute
            // ids extracted, deduplicated and sorted, and then Debug is dropped.
            var weDontWantToDisableOurself = WeDontWantToDisableOurself(OrderThem(OnlyNeedTheFeatureId(GetAllFeatures(GetAllClasses(FilterOutGacAndDynamicAssemblies(AppDomain.CurrentDomain.GetAssemblies()))))));
            return GetFeaturesList(experimentalFeature, weDontWantToDisableOurself);
        }

        private IEnumerable<ExperimentalFeatureViewModel> GetFeaturesList(IExperimentalFeatures experimentalFeature, IEnumerable<string> weDontWantToDisableOurself)
        {
            // The initial state comes from IExperimentalFeatures, and each item is given
            // UpdateExperimentalFeature as its callback.
            return weDontWantToDisableOurself.Select(feature => new ExperimentalFeatureViewModel(feature, experimentalFeature.IsExperimentalFeatureOn(feature), UpdateExperimentalFeature));
        }

        private static IEnumerable<string> WeDontWantToDisableOurself(IOrderedEnumerable<string> orderedEnumerable)
        {
            return orderedEnumerable.Where(d => d != "Debug");
        }

        private static IOrderedEnumerable<string> OrderThem(IEnumerable<string> onlyNeedTheFeatureId)
        {
            // Distinct matters because several types can carry the same id; DebugPane and
            // DebugRibbonTab both declare Debug.
            return onlyNeedTheFeatureId.Distinct().OrderBy(d => d);
        }

        private static IEnumerable<string> OnlyNeedTheFeatureId(IEnumerable<SimCentralFeature> simCentralFeatures)
        {
            return simCentralFeatures.Select(d => d.FeatureId);
        }

        private static IEnumerable<SimCentralFeature> GetAllFeatures(IEnumerable<Type> allClasses)
        {
            // Passing true also picks up the attribute when it is declared on a base class.
            return allClasses.SelectMany(d => (SimCentralFeature[])d.GetCustomAttributes(typeof(SimCentralFeature), true));
        }

        private static IEnumerable<Type> GetAllClasses(IEnumerable<Assembly> filterOutGacAndDynamicAssemblies)
        {
            return filterOutGacAndDynamicAssemblies.SelectMany(d => d.ExportedTypes);
        }

        private static IEnumerable<Assembly> FilterOutGacAndDynamicAssemblies(Assembly[] assemblies)
        {
            // Dynamic assemblies are excluded because ExportedTypes throws NotSupportedException
            // for them.
            return assemblies.Where(d => !d.IsDynamic && !d.GlobalAssemblyCache);
        }

        private void UpdateExperimentalFeature(string id, bool active)
        {
            // With a HashSet, adding a duplicate or removing an absent id has no effect.
            if(active)
                enabledFeatures.Add(id);
            else
                enabledFeatures.Remove(id);

            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // The sorted set is joined with semicolons; with Foo enabled the value becomes
            // "Debug;Foo".
            config.AppSettings.Settings["ExperimentalFeatures"].Value = string.Join(";", enabledFeatures.OrderBy(d => d));
            // Modified mode writes only the changed properties.
            config.Save(ConfigurationSaveMode.Modified);
        }

        private void LibraryManagerOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // A library change affects both the library name and the title, so both are raised.
            if (propertyChangedEventArgs.PropertyName == nameof(ILibraryManager.ActiveLibrary))
            {
                OnPropertyChanged(nameof(SelectedLibrary));
                OnPropertyChanged(nameof(PaneTitle));
            }
        }

        private void MainLayoutViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // A new selection changes three derived properties, and all are raised so bindings
            // read them again.
            if (propertyChangedEventArgs.PropertyName == nameof(IMainLayoutViewModel.SelectedSimViewModel))
            {
                OnPropertyChanged(nameof(SelectedSimulation));
                OnPropertyChanged(nameof(ServerActivity));
                OnPropertyChanged(nameof(PaneTitle));
            }
        }

        public string PaneTitle => $"Debug Pane - lib : {SelectedLibrary?.Name ?? "<none>"} - sim : {SelectedSimulation?.Name ?? "<none>"}";

        public ISimulationViewModel SelectedSimulation => mainLayoutViewModel.SelectedSimViewModel;
        public ILibrary SelectedLibrary => libraryManager.ActiveLibrary;

        public string ServerActivity
        {
            get
            {
                // With no selected simulation there is no server activity to show.
                if (mainLayoutViewModel.SelectedSimViewModel == null)
                    return string.Empty;
                // Progress is read from the simulation's server activities extension on each get;
                // only a selection change raises a notification for this property.
                var api = mainLayoutViewModel.SelectedSimViewModel.RelatedSimulation.GetExtension<IServerActivitiesIDataConsumer>();
                return string.Format(CultureInfo.InvariantCulture, "compiling:{0}, solving:{1}", api.CompilingProgress, api.SolvingProgress);
            }
        }
    }
}
