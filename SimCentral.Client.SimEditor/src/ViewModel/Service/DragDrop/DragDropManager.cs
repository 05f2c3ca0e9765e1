namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using Ixvoto.Utilities.Utilities;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Shared.Interfaces;
    using SimCentral.Client.SimEditor.Interfaces;
    using SimCentral.Client.SimEditor.Table.Interfaces;
    using SimCentral.Client.SimEditor.View;
    using Syncfusion.UI.Xaml.Diagram;
    using Syncfusion.UI.Xaml.Diagram.Controls;
    using SimulationExtensions = SimCentral.Client.DataServices.DataModel.SimulationExtensions;

    /// <summary>Class that defines the <see cref="DragDropManager" />.</summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DragDropManager : ISimEditorPlugin, IDragDropManager
    {
        private DragDropMessenger dragDropMessenger;

        private ISimCanvas attachedCanvas;
        private ISimulationEditorDiagramViewModel attachedViewModel;
        private readonly ReadOnlyCollection<IDragDropHandler> dragDropHandlers;
        private const int DefaultNodeHeight = 46;
        private const int DefaultNodeWidth = 50;

        /// <summary> Manages dropping and dragging graphics</summary>
        /// <param name="nodeUtilities"><see cref="IDiagramNodeUtilities"/></param>
        /// <param name="handlers">Drag and drop implementations</param>
        [GeneratedCode("Exclude from Code Metrics Calculation - Method Class Coupling is 11.  Justification: Cannot simplify without removing read only field modifiers", "0.0.0.0")]
        [ImportingConstructor]
        public DragDropManager(IDiagramNodeUtilities nodeUtilities, [ImportMany] IEnumerable<IDragDropHandler> handlers)
        {
            this.Construct(nodeUtilities);
            this.dragDropHandlers = this.GetDragDropHandlers(handlers);
        }

        private ReadOnlyCollection<IDragDropHandler> GetDragDropHandlers(IEnumerable<IDragDropHandler> handlers)
        {
            Func<IDragDropHandler, IDragDropHandler> handlerSelect = a => a.With(this);
            Func<IDragDropHandler, int> orderSelect = a => a.Order;
            IEnumerable<IDragDropHandler> drdrList = handlers.Select(handlerSelect).OrderBy(orderSelect);
            return drdrList.ToList().AsReadOnly();
        }

        /// <summary>Sets the InitializeCommands.</summary>
        /// <param name="nodeUtilities">The node utils.</param>
        private void Construct(IDiagramNodeUtilities nodeUtilities)
        {
            nodeUtilities.ThrowIfNullArgument(nameof(nodeUtilities));

            this.Utilities = nodeUtilities;

            this.DropCommand = this.CreateDropCommand();
            this.DragOverCommand = this.CreateDragCommand();
            this.DragEnterCommand =
                new DelegateCommand<ItemDropEventArgs>(
                    arg =>
                        {
                            this.DragEnterMethod(arg, arg.Source as DataObject);
                        });

            this.AnnotationChangedCommand =
                new DelegateCommand<ChangeEventArgs<object, AnnotationChangedEventArgs>>(AnnotationChange);
        }

        /// <summary>
        /// Creates a delegate command that handles Drop drag and drop type
        /// </summary>
        /// <returns>DelegateCommand.</returns>
        private DelegateCommand<ItemDropEventArgs> CreateDropCommand()
        {
            Action<ItemDropEventArgs> dropAction = args =>
                {
                    this.DropMethod(
                        args.DragEventArgs,
                        args.DragEventArgs.Data,
                        args.Source as NodeViewModel,
                        GetTargetHost(args.Target));
                };

            return new DelegateCommand<ItemDropEventArgs>(dropAction);
        }

        /// <summary>
        /// Creates the drag command.
        /// </summary>
        /// <returns>DelegateCommand{ItemDropEventArgs}.</returns>
        private DelegateCommand<ItemDropEventArgs> CreateDragCommand()
        {
            Action<ItemDropEventArgs> dragAction = args => this.DragOverMethod(args, GetTargetHost(args.Target));
            return new DelegateCommand<ItemDropEventArgs>(dragAction);
        }

        private static IEnumerable<INotifyPropertyChanged> GetTargetHost(object target)
        {
            var currentCollection = target as IEnumerable<object>;
            if (currentCollection == null)
            {
                return new[] { (INotifyPropertyChanged)target };
            }

            return currentCollection.OfType<INotifyPropertyChanged>();
        }

        /// <summary>
        /// Gets the flowsheet.
        /// </summary>
        /// <value>The flowsheet.</value>
        public IFlowsheet Flowsheet
        {
            get
            {
                return this.attachedViewModel.Flowsheet;
            }
        }

        /// <summary>
        /// Gets the graphical flowsheet.
        /// </summary>
        /// <value>The graphical flowsheet.</value>
        public IGraphicalFlowsheet GraphicalFlowsheet
        {
            get
            {
                return this.attachedViewModel.GraphicalFlowsheet;
            }
        }

        /// <summary>
        /// Gets  the Node Utilities <see cref="IDiagramNodeUtilities"/>.
        /// </summary>
        public IDiagramNodeUtilities Utilities { get; private set; }

        /// <summary>
        /// Gets the drag drop messenger which can send messages about drag events.<see cref="IDragDropMessenger" />. 
        /// </summary>
        public IDragDropMessenger Messenger
        {
            get
            {
                return this.dragDropMessenger;
            }
        }

        private static void AnnotationChange(ChangeEventArgs<object, AnnotationChangedEventArgs> args)
        {
            if (args.NewValue.AnnotationInteractionState == AnnotationInteractionState.DragCompleted)
            {
                var customizableLabel = args.Item as SimCustomizableLabelViewModel;
                if (customizableLabel != null)
                {
                    var labelViewModel = customizableLabel;
                    labelViewModel.UpdateLabelPositionOnDragDrop();
                }
            }

            if ((args.Item is IModelReferenceViewModel) || (args.Item is ISimConnectorViewModel) || (args.Item is ISimTableViewModel))
            {
                args.Cancel = true;
            }
        }

        private void DragOverMethod(ItemDropEventArgs args, IEnumerable<INotifyPropertyChanged> target)
        {
            var data = args.DragEventArgs.Data;
            var itemType = this.Utilities.GetItemType(data);
            var formatType = this.Utilities.GetDragItemFormat(args.DragEventArgs.Data);
            this.DoDrag(args, itemType, data, formatType, target);
        }

        private void DoDrag(ItemDropEventArgs args, string itemType, IDataObject data, string formatType, IEnumerable<INotifyPropertyChanged> target)
        {
            var isSucceed = false;
            var dragDropEffect = DragDropEffects.None;

            this.PreDrag(args);
            foreach (var dragDropHandler in this.dragDropHandlers)
            {
                if (dragDropHandler == null || isSucceed)
                {
                    break;
                }

                isSucceed = dragDropHandler.DragOver(itemType, data, formatType, (NodeViewModel)args.Source, target, ref dragDropEffect);
            }

            if (isSucceed)
            {
                args.DragEventArgs.Effects = dragDropEffect;
            }
        }

        private void PreDrag(ItemDropEventArgs args)
        {
            this.dragDropMessenger.ClearMessages(args.Source as NodeViewModel);

            foreach (var dragDropHandler in this.dragDropHandlers)
            {
                dragDropHandler.PreDrag();
            }
        }

        /// <summary>
        /// Initializes the drag and drop manager.
        /// </summary>
        /// <param name="canvas">The attached <see cref="ISimCanvas" />.</param>
        /// <param name="viewModel">The view models.</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.attachedCanvas = canvas;
            this.attachedViewModel = viewModel;
            this.dragDropMessenger = new DragDropMessenger(viewModel.ResourceDictionary);
        }

        /// <summary>
        /// Gets the DragEnterCommand
        /// </summary>
        /// <value>The drag enter command.</value>
        [GraphCommand("DragEnterCommand")]
        public DelegateCommand<ItemDropEventArgs> DragEnterCommand { get; private set; }

        /// <summary>
        /// Gets the DropCommand
        /// </summary>
        /// <value>The drop command.</value>
        [GraphCommand("DropCommand")]
        public DelegateCommand<ItemDropEventArgs> DropCommand { get; private set; }

        /// <summary>
        /// Gets the AnnotationChangeCommand
        /// </summary>
        /// <value>The annotation changed command.</value>
        [GraphCommand("AnnotationChangedCommand")]
        public DelegateCommand<ChangeEventArgs<object, AnnotationChangedEventArgs>> AnnotationChangedCommand
        {
            get; private set;
        }

        /// <summary>
        /// Gets the drag over command.
        /// </summary>
        /// <value>The drag over command.</value>
        [GraphCommand("DragOverCommand")]
        public DelegateCommand<ItemDropEventArgs> DragOverCommand { get; private set; }

        /// <summary>
        /// Drops the method.
        /// </summary>
        /// <param name="dataEventArgs">DataObject</param>
        /// <param name="dataObject">The data.</param>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        internal void DropMethod(RoutedEventArgs dataEventArgs, IDataObject dataObject, NodeViewModel source, IEnumerable<INotifyPropertyChanged> target)
        {
            var node = this.DropMethodGetNode();
            var point = this.DropMethodGetPoint(dataEventArgs, node);
            var dragItemFormat = this.Utilities.GetDragItemFormat(dataObject);
            dragItemFormat.ThrowIfNullArgument("dragItemFormat");
            var itemType = this.Utilities.GetItemType(dataObject);
            this.PreDrop(source);
            this.DoDrop(dataObject, target, itemType, point, dragItemFormat);
        }

        private Point DropMethodGetPoint(RoutedEventArgs dataEventArgs, INode node)
        {
            return node == null ? this.attachedCanvas.Info.GetCurrentPosition(dataEventArgs) : new Point(node.OffsetX, node.OffsetY);
        }

        private INode DropMethodGetNode()
        {
            return this.attachedViewModel.Nodes.FirstOrDefault(t => t.ID == "ShadowNode");
        }

        private void DoDrop(IDataObject dataObject, IEnumerable<INotifyPropertyChanged> target, string itemType, Point point, string dragItemFormat)
        {
            var isSucceed = false;
            foreach (var dragDropHandler in this.dragDropHandlers)
            {
                if (dragDropHandler == null || isSucceed)
                {
                    break;
                }

                isSucceed = dragDropHandler.DoDrop(itemType, dataObject, target, point, dragItemFormat);
            }

            var undoRedoBalloonMessage = SimulationExtensions.UndoRedoBalloonMessageHelper.GetUndoRedoBalloonInfo(this.attachedViewModel.Flowsheet.Sim);
            undoRedoBalloonMessage.CanSuppressShowingUndoBalloonMessage = true;
        }

        private void PreDrop(NodeViewModel source)
        {
            this.dragDropMessenger.ClearMessages(source);
            this.DeleteShadowNode();
        }

        /// <summary>
        /// Determines whether [is control key pressed].
        /// </summary>
        /// <returns><c>true</c> if [is control key pressed]; otherwise, <c>false</c>.</returns>
        public bool IsCtrlKeyPressed()
        {
            return this.attachedViewModel.IsCtrlKeyPressed();
        }

        /// <summary>
        /// Determines whether [is shift key pressed].
        /// </summary>
        /// <returns><c>true</c> if [is shift key pressed]; otherwise, <c>false</c>.</returns>
        public bool IsShiftKeyPressed()
        {
            return this.attachedViewModel.IsShiftKeyPressed();
        }

        private void DeleteShadowNode()
        {
            INode shadowNode = this.attachedViewModel.Nodes.FirstOrDefault(t => t.ID == "ShadowNode");
            if (shadowNode != null)
            {
                this.attachedViewModel.Nodes.Remove(shadowNode);
            }
        }

        /// <summary>
        ///   Dragged the enter method.
        /// </summary>
        /// <param name="args">Item drop event</param>
        /// <param name="dataObject">DataObject</param>
        internal void DragEnterMethod(ItemDropEventArgs args, IDataObject dataObject)
        {
           dataObject.ThrowIfNullArgument(nameof(dataObject));

            NodeViewModel dataItem = this.Utilities.GetTemplateNodeViewModel(dataObject);
            if (dataItem != null)
            {
                dataItem.UnitHeight = DefaultNodeHeight;
                dataItem.UnitWidth = DefaultNodeWidth;
            }

            args.Source = dataItem;
        }

        /// <summary>
        /// Makes the plugin available for garbage collection.
        /// </summary>
        public void Dispose()
        {
            this.attachedCanvas.ObjectDrawnCommand = null;
            this.attachedCanvas.DragEnterCommand = null;
            this.DropCommand.CleanReferences();
            this.DragEnterCommand.CleanReferences();
            this.DragOverCommand.CleanReferences();
            this.DropCommand = null;
            this.DragEnterCommand = null;
            this.DragOverCommand = null;
            this.attachedCanvas = null;
            this.attachedViewModel = null;
        }
    }
}
