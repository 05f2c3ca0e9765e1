using System.ComponentModel.Composition;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Syncfusion.Base.Diagram.Routing;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    /// <summary>
    /// RoutingManager for apply visio routing
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [SimCentralFeature("Canvas+VisioRouting")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RoutingManager : ISimEditorPlugin
    {
        #region IDisposable Members

        /// <summary>
        /// Dispose method; the RoutingManager holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region ISimEditorPlugin Members

        /// <summary>
        /// Initialize method for initializing the RoutingManager
        /// </summary>
        /// <param name="canvas">Diagram Control instance,which will be plugged to Routing Manager</param>
        /// <param name="viewModel">Diagram ViewModel instance, which will be plugged to Routing Manager</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            // Only the canvas is checked, because the view model is not used.
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(canvas, "simCanvas");

            // Switches connector routing on this canvas to Visio-style line routing. It applies
            // only when the Canvas+VisioRouting feature is active.
            canvas.LineRoutingSettings.RoutingType = RoutingTypes.Visio;
        }

        #endregion
    }
}
