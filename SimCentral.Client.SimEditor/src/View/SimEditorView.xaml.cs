/*
 * Hosts the sim editor's Syncfusion diagram canvas and connects it to its view model and its
 * plugins. The static constructor merges the shared editor resources into the application. The
 * instance constructor configures DiagramControl and places the MEF view plugins in the grid.
 * Initialize applies the editor settings and re-applies them on every change. SetDataContext binds
 * the commands, members and triggers of the view model and its plugins to the canvas and gives
 * each view plugin a data context, and Dispose unbinds and clears them.
 */
using Infragistics.Windows.Controls;
using Ixvoto.Utilities;
using Ixvoto.Utilities.View;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Helpers;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel;
using SimCentral.Client.SimEditor.ViewModel.Service;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using TriggerCollection = Microsoft.Xaml.Behaviors.TriggerCollection;
using System.Windows.Media;
using SimCentral.Client.SimEditor.View.Plugins;
using Syncfusion.UI.Xaml.Diagram.Controls;
using Syncfusion.UI.Xaml.Diagram;
using System.Linq;
using System.Windows.Markup;
using Syncfusion.UI.Xaml.Diagram.Rounting;
using DataTemplate = System.Windows.DataTemplate;
using Syncfusion.UI.Xaml;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Media3D;
using Image = System.Windows.Controls.Image;

namespace SimCentral.Client.SimEditor.View
{
    /// <summary>
    /// Interaction logic for SimEditorView.xaml
    /// </summary>
    public partial class SimEditorView : IxvotoViewBase, ISimEditorView, ICanvasEditor, IDisposable
    {
        /// <summary>
        /// Lazy MEF exports under the contract name "SimEditorViewPlugin"; ToList fixes the set
        /// once, so InitializePlugins, SetDataContext and DisposeViewPlugin all walk the same
        /// plugins in the same order.
        /// </summary>
        private readonly IList<Lazy<FrameworkElement, ISimEditorViewPluginMetadata>> viewPlugins;
        /// <summary>
        /// Filled only by SetDataContext; it stays null until then, and DisposeViewModelPlugins
        /// has nothing to release while it is null.
        /// </summary>
        private Dictionary<Type, ISimEditorPlugin> viewModelPlugins;

        /// <summary>
        /// EditorSettings
        /// </summary>
        /// <value>The editor settings.</value>
        public IEditorSetting EditorSettings { get; private set; }

        /// <summary>
        /// Runs once, before the first instance is built, so the merged resources are already in
        /// Application.Current.Resources when any SimEditorView loads its XAML; Application.Current
        /// must exist at that point.
        /// </summary>
        static SimEditorView()
        {
            Application.Current.Resources.MergedDictionaries.Add(Application.LoadComponent(
                new Uri("SimCentral.Client.SimEditor;component/View/SimEditorResources.xaml", UriKind.Relative)) as
                ResourceDictionary);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimEditorView"/> class.
        /// </summary>
        public SimEditorView()
        {
            // InitializeComponent creates DiagramControl and GridPanel from the XAML, so every
            // line below depends on it running first.
            InitializeComponent();
            // The "NoCanvasVirtualization" feature clears the Virtualize flag; otherwise the flag
            // is set, and in both cases the other constraint bits are kept.
            IExperimentalFeatures experimentalFeatures = DependencyContainer.ServiceProvider.GetService<IExperimentalFeatures>();
            if (experimentalFeatures.IsExperimentalFeatureOn("NoCanvasVirtualization"))
            {
                this.DiagramControl.Constraints &= ~GraphConstraints.Virtualize;
            }
            else
            {
                this.DiagramControl.Constraints |= GraphConstraints.Virtualize;
            }

            DiagramControl.BridgeDirection = BridgeDirection.TopToBottom;
            // These snap defaults last only until Initialize, whose UpdateSettings call rewrites
            // the grid line, snap and guideline settings from the editor settings.
            DiagramControl.SnapSettings.SnapConstraints = SnapConstraints.ShowLines | SnapConstraints.SnapToHorizontalLines |
                                                          SnapConstraints.SnapToVerticalLines;
            DiagramControl.SnapSettings.SnapToObject = SnapToObject.All;
            DiagramControl.ScrollSettings.ScrollLimit = Syncfusion.UI.Xaml.Diagram.ScrollLimit.None;
            DiagramControl.ScrollSettings.AutoScrollLimit = Syncfusion.UI.Xaml.Diagram.ScrollLimit.None;
            DiagramControl.ScrollSettings.AutoScrollBorder = new Thickness(20, 20, 20, 20);
            DiagramControl.PageSettings.PageBorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            DiagramControl.PageSettings.PageBackground = new SolidColorBrush(System.Windows.Media.Colors.White);
            DiagramControl.PortVisibility = PortVisibility.Connect;
            DiagramControl.SnapSettings.SnapToObject = SnapToObject.All;
            // Ctrl or Shift extend the selection; the next line clears SelectByClick from the
            // selector, and its cast throws if SelectedItems is not a SelectorViewModel.
            DiagramControl.MultipleSelectionMode = MultipleSelectionMode.ControlKey | MultipleSelectionMode.ShiftKey;
            ((SelectorViewModel)DiagramControl.SelectedItems).SelectorConstraints &= ~SelectorConstraints.SelectByClick;
            DiagramControl.LineRoutingSettings.RoutingType = Syncfusion.Base.Diagram.Routing.RoutingTypes.Orthogonal;
            // Only the lazy wrappers and their metadata are taken here; each plugin control is
            // created when InitializePlugins first reads its Value.
            viewPlugins = DependencyContainer.ServiceProvider.GetService<CompositionContainer>().GetExports<FrameworkElement, ISimEditorViewPluginMetadata>("SimEditorViewPlugin").ToList();
            InitializePlugins();

        }

        /// <summary>
        /// Plugins are initialized here      
        /// </summary>
        private void InitializePlugins()
        {
            // Each plugin goes into the grid cell given by its metadata and receives the canvas
            // before it joins GridPanel; an export not implementing ISimEditorViewPlugin makes the
            // cast throw.
            foreach (Lazy<FrameworkElement, ISimEditorViewPluginMetadata> plugin in viewPlugins)
            {
                Grid.SetColumn(plugin.Value, plugin.Metadata.Column);
                Grid.SetRow(plugin.Value, plugin.Metadata.Row);
                ((ISimEditorViewPlugin)plugin.Value).Initialize(DiagramControl);
                GridPanel.Children.Add(plugin.Value);
            }
        }

        /// <summary>
        /// The main Dispose method. After exiting this method, the instance of this class should not be referenced anymore.
        /// </summary>
        public new void Dispose()
        {
            // The teardown works on DiagramControl and the plugin controls, which belong to the
            // view's dispatcher, so it runs through Dispatcher.InvokeIfRequired.
            Dispatcher.InvokeIfRequired(() =>
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            });
        }

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            // Order matters: DisposeViewModelPlugins still needs DiagramControl, and
            // DisposeDiagramControl sets it to null, so it must come last. EditorSettings is
            // dereferenced, so Initialize must have run.
            if (disposing)
            {
                TriggerCollection triggers = Interaction.GetTriggers(DiagramControl);
                triggers.Clear();
                DisposeViewPlugin();
                DisposeViewModelPlugins();
                DisposeDiagramControl();
                EditorSettings.PropertyChanged -= UpdateSettings;
                EditorSettings = null;
            }
        }
        /// <summary>
        /// Disposes the view plugins.
        /// </summary>
        private void DisposeViewPlugin()
        {
            var container = DependencyContainer.ServiceProvider.GetService<CompositionContainer>();
            // Plugins are disposed in reverse creation order, each one's export released to the
            // container right after its Dispose.
            foreach (var plugin in viewPlugins.Reverse())
            {
                ((ISimEditorViewPlugin)plugin.Value).Dispose();
                container.ReleaseExport(plugin);
            }
        }
        /// <summary>
        /// That method will disconnect view model from commands. Also clear view model plugins.
        /// </summary>
        private void DisposeViewModelPlugins()
        {
            if (viewModelPlugins == null)
            {
                return;
            }

            // Each plugin is passed to ClearPopulatedFrom, matching the
            // DiagramControl.PopulateFrom call SetDataContext made for it.
            foreach (ISimEditorPlugin plugin in viewModelPlugins.Values)
            {
                DiagramControl.ClearPopulatedFrom(plugin);
            }

            viewModelPlugins.Clear();
        }

        /// <summary>
        /// That method will disconnect the diagram control from commands.
        /// </summary>
        private void DisposeDiagramControl()
        {
            // Removes every command binding and every command, the plugins' included; once
            // DiagramControl is null, no member that reads it may be used.
            DiagramControl.ClearPopulatedFrom(this);
            DiagramControl.CommandBindings.Clear();
            DiagramControl.CommandManager.Commands.Clear();
            DiagramControl = null;
        }

        /// <summary>
        /// Initializes the specified settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public void Initialize(IEditorSetting settings)
        {
            // The current values are applied once before subscribing, so the canvas matches them
            // at once.
            EditorSettings = settings;
            UpdateSettings(null, null);
            settings.PropertyChanged += this.UpdateSettings;
        }

        /// <summary>
        /// Sender and arguments are ignored, so any property change re-applies all five settings;
        /// each branch sets or clears only its own bits. For example, ShowGridLines false with
        /// SnapToGrid true clears ShowHorizontalLines and ShowVerticalLines but keeps both SnapTo
        /// line flags.
        /// </summary>
        private void UpdateSettings(object sender, PropertyChangedEventArgs arg)
        {
            if (EditorSettings.ShowGridLines)
            {
                DiagramControl.SnapSettings.SnapConstraints |= SnapConstraints.ShowHorizontalLines |
                                                               SnapConstraints.ShowVerticalLines;
            }
            else
            {
                DiagramControl.SnapSettings.SnapConstraints &= ~(SnapConstraints.ShowHorizontalLines |
                                                                 SnapConstraints.ShowVerticalLines);
            }

            if (EditorSettings.SnapToGrid)
            {
                DiagramControl.SnapSettings.SnapConstraints |= SnapConstraints.SnapToHorizontalLines |
                                                               SnapConstraints.SnapToVerticalLines;
            }
            else
            {
                DiagramControl.SnapSettings.SnapConstraints &= ~(SnapConstraints.SnapToHorizontalLines |
                                                                 SnapConstraints.SnapToVerticalLines);
            }

            if (EditorSettings.ShowGuidelines)
            {
                DiagramControl.SnapSettings.SnapToObject = SnapToObject.All;
            }
            else
            {
                DiagramControl.SnapSettings.SnapToObject = SnapToObject.None;
            }

            // While rulers are on, new Ruler objects replace the old ones on every settings
            // change.
            if (EditorSettings.ShowRulers)
            {
                DiagramControl.HorizontalRuler = new Ruler();
                DiagramControl.VerticalRuler = new Ruler() { Orientation = Orientation.Vertical };
            }
            else
            {
                DiagramControl.HorizontalRuler = null;
                DiagramControl.VerticalRuler = null;
            }

            if (EditorSettings.IsBridgingChecked)
            {
                DiagramControl.Constraints |= GraphConstraints.Bridging;
            }
            else
            {
                DiagramControl.Constraints &= ~GraphConstraints.Bridging;
            }
        }

        /// <summary>
        /// The data context must be a SimEditorViewModel or the cast throws; the view model is
        /// bound first, then each plugin, whose triggers are also added.
        /// </summary>
        public void SetDataContext(Object dataContext)
        {
            var viewModel = (SimEditorViewModel)dataContext;
            this.DataContext = dataContext;

            // Bind canvas actions
            DiagramControl.CommandManager.PopulateFrom(viewModel,DiagramControl);
            DiagramControl.PopulateFrom(viewModel);

            TriggerCollection triggers = Interaction.GetTriggers(DiagramControl);
            viewModelPlugins = new Dictionary<Type, ISimEditorPlugin>();
            foreach (ISimEditorPlugin plugin in viewModel.Plugins)
            {
                DiagramControl.CommandManager.PopulateFrom(plugin, DiagramControl);
                DiagramControl.PopulateFrom(plugin);

                triggers.PopulateFrom(plugin);
                // Keyed by runtime type, so a later plugin of the same type replaces the earlier
                // entry, though both stay bound.
                viewModelPlugins[plugin.GetType()] = plugin;
            }

            foreach (Lazy<FrameworkElement, ISimEditorViewPluginMetadata> plugin in viewPlugins)
            {
                object pluginDataContext = dataContext;
                // A view plugin gets the view model plugin whose concrete type equals its
                // ViewModelPlugin metadata, else the whole view model; metadata naming a base
                // class finds no entry.
                if (plugin.Metadata.ViewModelPlugin != null && viewModelPlugins.TryGetValue(plugin.Metadata.ViewModelPlugin, out ISimEditorPlugin viewModelPlugin))
                {
                    pluginDataContext = viewModelPlugin;
                }
                plugin.Value.DataContext = pluginDataContext;
            }
        }

        public Object GetDataContext()
        {
            return this.DataContext;
        }

        /// <inheritdoc />
        public Task SynchronizeDocument()
        {
            // Each call builds a new Server differ for the canvas and returns the task of its
            // queued automatic routing update.
            ISimCanvasRoutingDifferFactory factory = DependencyContainer.ServiceProvider.GetService<ISimCanvasRoutingDifferFactory>();
            return factory.Instantiate(DiagramControl, DifferAlgorithm.Server).QueueUpdateAutomaticRouting(null);
        }

        public ISimCanvas Canvas => DiagramControl;
    }
}
