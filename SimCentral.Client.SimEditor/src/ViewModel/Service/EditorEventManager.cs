using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.IUIServices;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using Syncfusion.UI.Xaml.Diagram;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Helpers;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    #region EditorEventManager

    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EditorEventManager : ISimEditorPlugin
    {
        #region Fields

        /// <summary>
        /// Initialize must run before any command fires; the commands are created there and rely on
        /// these fields.
        /// </summary>
        private ISimulationEditorDiagramViewModel editorViewModel;
        private ISimCanvas simCanvas;
        private readonly IDiagramConnectorUtilities connectorUtilities;
        private readonly ISimCanvasRoutingDifferFactory routingDifferFactory;

        /// <summary>
        /// Created when a resize, rotate or X position change starts and cleared when it ends, so
        /// it only lives for one interaction.
        /// </summary>
        private ISimCanvasRoutingDiffer routingDiffer;

        #endregion

        #region ISimEditorPlugin implementation

        /// <summary>
        /// Initializes the specified plugin.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="viewModel">The view model.</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editorViewModel = viewModel;
            this.simCanvas = canvas;

            this.ItemDoubleTappedCommand = new DelegateCommand<ItemDoubleTappedEventArgs>(this.ItemDoubleTapped);
            this.MouseDownCommand        = new DelegateCommand<MouseDownEventArgs>(this.ExecuteMouseDownCommand);
            this.MouseUpCommand          = new DelegateCommand<MouseUpEventArgs>(this.ExecuteMouseUpCommand);
            this.SelectorChangedCommand  = new DelegateCommand<SelectorChangedEventArgs>(this.ExecuteSelectorChangedCommand);
        }

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="EditorEventManager"/> class.</summary>
        /// <param name="connectorUtilities"></param>
        /// <param name="routingDifferFactory"></param>
        [ImportingConstructor]
        public EditorEventManager(IDiagramConnectorUtilities connectorUtilities, ISimCanvasRoutingDifferFactory routingDifferFactory)
        {
            // Both dependencies are checked here so a missing export fails at composition rather
            // than on the first edit.
            Extensions.ThrowIfNullArgument(connectorUtilities, "connectorUtilities");
            Extensions.ThrowIfNullArgument(routingDifferFactory, "routingDifferFactory");

            this.connectorUtilities = connectorUtilities;
            this.routingDifferFactory = routingDifferFactory;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the selector changed command.
        /// </summary>
        /// <value>
        /// The selector changed command.
        /// </value>
        [GraphCommand("SelectorChangedCommand")]
        public ICommand SelectorChangedCommand { get; set; }

        /// <summary>
        /// Gets or sets the double tapped command.
        /// </summary>
        [GraphCommand("ItemDoubleTappedCommand")]
        public ICommand ItemDoubleTappedCommand { get; set; }

        /// <summary>
        /// Gets or sets the mouse down command.
        /// </summary>
        /// <value>The mouse down command.</value> 
        [GraphCommand("MouseDownCommand")]
        public ICommand MouseDownCommand { get; set; }

        /// <summary>
        /// Gets or sets the mouse up command.
        /// </summary>
        [GraphCommand("MouseUpCommand")]
        public ICommand MouseUpCommand { get; set; }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Each connector must be a connector view model whose graphical object under
        /// "ParentCanvas" is a connector graphical object; otherwise the casts throw.
        /// </summary>
        internal void CollectGraphicalInformationForConnectors(IEnumerable<IConnector> connectors)
        {
            foreach (IConnector c in connectors)
            {
                ISimConnectorViewModel vm = (ISimConnectorViewModel)c;
                GraphicalContainerInfo graphicalContainerInfo = this.connectorUtilities.GetConnectorInfo(c);
                IConnectorGraphicalObject connector = (IConnectorGraphicalObject)(vm.Connector).GetGraphicalObject("ParentCanvas");
                connector.GraphicalContainerInfo = graphicalContainerInfo;
                // The model is queued only after the new container info is stored, so the queued
                // change carries the updated geometry.
                vm.QueueModelForGraphicalChange();
            }
        }

        private void ExecuteSelectorChangedCommand(SelectorChangedEventArgs args)
        {
            // Only a change out of the idle state starts a routing differ, so a single drag does
            // not create one on every update.
            if (args.OldValue.InteractionState == NodeChangedInteractionState.None)
            {
                if (args.NewValue.InteractionState == NodeChangedInteractionState.Resizing
                    || args.NewValue.InteractionState == NodeChangedInteractionState.Rotating
                    || args.NewValue.InteractionState == NodeChangedInteractionState.PositionXDirectlyChanged)
                {
                    this.routingDiffer = this.routingDifferFactory.Instantiate(simCanvas, DifferAlgorithm.Canvas);
                }
            }

            // A non-idle old state ending in Selecting, Executed or Unselected marks the end of an
            // interaction.
            if(args.OldValue.InteractionState != NodeChangedInteractionState.None)
            {
                if (args.NewValue.InteractionState == NodeChangedInteractionState.Selecting
                    || args.NewValue.InteractionState == NodeChangedInteractionState.Executed
                    || args.NewValue.InteractionState == NodeChangedInteractionState.Unselected)
                {
                    SelectorViewModel selection = args.Item as SelectorViewModel;
                    if (selection != null)
                    {
                        // A HashSet keeps a connector joining two selected nodes from being
                        // processed twice.
                        var connectors = new HashSet<IConnector>();
                        var nodes = (ObservableCollection<object>)selection.Nodes;
                        foreach (var node in nodes)
                        {
                            var n = (INode)node;
                            if (((INodeInfo)n.Info).InConnectors != null)
                            {
                                connectors.UnionWith(((INodeInfo)n.Info).InConnectors);
                            }
                            if (((INodeInfo)n.Info).OutConnectors != null)
                            {
                                connectors.UnionWith(((INodeInfo)n.Info).OutConnectors);
                            }
                        }
                        // Cache the intersects for the connectors. This is to update the intersects
                        // for any custom connector UI like tapping point.
                        this.CollectGraphicalInformationForConnectors(connectors);
                        // A differ exists only when the interaction began with a resize, rotate or
                        // X position change; otherwise it is null here and routing is skipped.
                        this.routingDiffer?.QueueUpdateAutomaticRouting(connectors);
                    }

                    // The differ is dropped even with no selector, so the next interaction always
                    // starts with a fresh one.
                    this.routingDiffer = null;
                    args.BlockCursor = Cursors.No;
                    args.Block = true;
                }
            }
        }

        #endregion

        #region Private Methods

        private void ItemDoubleTapped(ItemDoubleTappedEventArgs args)
        {
            // Selection is adjusted before the action runs, since the actions read the current
            // selection rather than the tapped item.
            this.SelectNodeOnItemDoubleTapped(args);
            this.ResetSelectionToTappedNodeOnMultiSelection(args);

            IBaseViewModel viewModel = args.Item as IBaseViewModel;
            if (viewModel == null) { return; }

            // The lowest Order that supports the object wins; with no match, nothing happens.
            IDoubleTapAction plugin = this.editorViewModel.GetPlugins<IDoubleTapAction>()
                                                          .OrderBy(a => a.Order)
                                                          .FirstOrDefault(a => a.Support(viewModel.SimObject));

            plugin?.ExecuteAction(viewModel.SimObject);
        }

        // Make sure that only one element is selected for double click event.
        private void SelectNodeOnItemDoubleTapped(DiagramEventArgs args)
        {
            var zoomAndPan = editorViewModel.GetPlugin<IZoomAndPan>();

            // Tapping selects the item only while panning is enabled.
            if (!zoomAndPan.IsPanEnabled)
                return;

            if (args.Item is IGroupable)
            {
                var groupable = (IGroupable)args.Item;
                groupable.IsSelected = true;
            }
        }

        // Select only one element between multi selection.
        private void ResetSelectionToTappedNodeOnMultiSelection(ItemDoubleTappedEventArgs args)
        {
            var selectedItems = editorViewModel.GetSelectedItems().ToList();
            // With zero or one item selected there is nothing to narrow down.
            if (selectedItems.Count <= 1) return;

            if (args.Item is INode || args.Item is IConnector)
            {
                var item = (IID)args.Item;
                ResetItemSelection(item, selectedItems);
            } 
        }

        private static void ResetItemSelection(IID tappedItem, IEnumerable<IBaseViewModel> selectedItems)
        {
            // Every selected item is assumed to be groupable and to carry an ID; items whose ID
            // matches the tapped one stay selected.
            foreach (var graphItem in selectedItems.Reverse())
            {
                var item = (IGroupable)graphItem;
                if (tappedItem.ID != ((IID)item).ID)
                {
                    item.IsSelected = false;
                }
            }
        }

        // This function will set the pasting position ahead of time of paste event. So when paste event detects, does not have to start
        // collecting a starting position again.
        private void ExecuteMouseDownCommand(MouseDownEventArgs args)
        {
            if (args.MouseEventArgs.RightButton == MouseButtonState.Pressed)
            {
                // Right-button down records the paste point before the context menu opens, so
                // Paste uses where the click happened.
                this.SetPastePosition(args.MouseEventArgs);
            }
        }

        // This command sets the paste position when the left mouse button is released on the empty canvas.
        private void ExecuteMouseUpCommand(MouseUpEventArgs args)
        {
            var e = args.MouseEventArgs;
            // Only a left-button release on the empty canvas moves the paste point; releases over
            // nodes leave it unchanged.
            if (args.Item is SimCanvas && e.ChangedButton == MouseButton.Left)
            {
                this.SetPastePosition(args.MouseEventArgs);
            }
        }

        /// <summary>
        /// This function sets the position of the mouse to collect paste information. This is the only function which should be used
        /// to send position to ICopyPasteHelper, and this is the only component which should use this function.
        /// </summary>
        /// <param name="mouseEventArgs"> This is the routed event args where the mouse point or position can be detected.</param>
        internal void SetPastePosition(RoutedEventArgs mouseEventArgs)
        {
            var position = GetMousePoint(mouseEventArgs);
            ICopyPasteHelper helper = editorViewModel.Flowsheet.CopyPasteHelper();
            // Resetting the count means the next paste starts from this position rather than
            // offsetting from earlier pastes.
            helper.PasteOperationCount = 0;
            helper.SetPastePosition(position);
        }

        private System.Windows.Point GetMousePoint(RoutedEventArgs e) => ((IGraphInfo)this.simCanvas.Info).GetCurrentPosition(e);

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            this.editorViewModel = null;
            this.simCanvas = null;
            this.ItemDoubleTappedCommand = null;
            this.MouseDownCommand        = null;
            this.MouseUpCommand          = null;
        }
        #endregion
    }
    #endregion
}
