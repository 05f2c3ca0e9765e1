/*
 * Hosts the Overview element as an editor view plugin. Initialize points the overview at the
 * supplied control and hooks its Loaded event. The handler then clears the clip on the template's
 * resizer part. Dispose unhooks that handler.
 */
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.View.Plugins;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace SimCentral.Client.SimEditor.View.Plugins
{
    /// <summary>
    /// Interaction logic for OverviewPlugin.xaml
    /// </summary>
    [SimEditorViewPlugin(index: 1, row: 1)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed partial class OverviewPlugin : UserControl, ISimEditorViewPlugin
    {
        public OverviewPlugin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call adds another Loaded handler, and Dispose removes one per call, so call this
        /// once per instance.
        /// </summary>
        public void Initialize(DependencyObject control)
        {
            Overview.Source = control;
            Overview.Loaded += OnOverviewLoad;
        }

        private void OnOverviewLoad(object sender, RoutedEventArgs e)
        {
            // The pattern match skips the step when the template has no part by that name or it is
            // not a ContentControl.
            if(Overview.Template.FindName("Part_OverviewResizer", Overview) is ContentControl contentControl)   // We need to remove the Clip property so tool tips will appear correctly
            {
                    contentControl.Clip = null;
            }
        }

        /// <summary>
        /// Detaching the handler stops later Loaded events on the overview from calling back into
        /// this plugin.
        /// </summary>
        public void Dispose()
        {
            Overview.Loaded -= OnOverviewLoad;
        }
    }
}
