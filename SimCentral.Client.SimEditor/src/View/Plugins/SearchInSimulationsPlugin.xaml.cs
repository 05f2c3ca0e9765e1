/*
 * Declares a user control as an editor view plugin at index 1, row 1, paired with
 * SearchInSimulationsPluginViewModel and tagged with the SearchInSimulations feature. MEF's
 * NonShared policy gives each import its own instance.
 */
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.Service;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace SimCentral.Client.SimEditor.View.Plugins
{
    /// <summary>
    /// Interaction logic for SearchInSimulationsPluginView.xaml
    /// </summary>
    [SimCentralFeature("SearchInSimulations")]
    [SimEditorViewPlugin(index: 1, row: 1, pluginType: typeof(SearchInSimulationsPluginViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SearchInSimulationsPluginView : UserControl, ISimEditorViewPlugin
    {
        public SearchInSimulationsPluginView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nothing is taken from the control, so Initialize and Dispose only satisfy
        /// ISimEditorViewPlugin.
        /// </summary>
        public void Initialize(DependencyObject control)
        {
        }

        public void Dispose()
        {
        }
    }
}
