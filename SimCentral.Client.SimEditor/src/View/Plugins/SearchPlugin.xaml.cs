/*
 * Declares a user control as an editor view plugin at index 1, row 0, paired with
 * SearchPluginViewModel. MEF's NonShared policy gives each import a fresh instance.
 */
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.Service;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace SimCentral.Client.SimEditor.View.Plugins
{
    /// <summary>
    /// Interaction logic for SearchPluginView.xaml
    /// </summary>
    [SimEditorViewPlugin(index: 1, row: 0, pluginType: typeof(SearchPluginViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SearchPluginView : UserControl, ISimEditorViewPlugin
    {
        public SearchPluginView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The supplied control goes unused here, and Dispose has nothing to release.
        /// </summary>
        public void Initialize(DependencyObject control)
        {
        }

        public void Dispose()
        {
        }
    }
}
