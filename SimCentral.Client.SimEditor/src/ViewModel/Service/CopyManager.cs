/*
 * Copies the selected items of a simulation editor into its flowsheet's copy-paste helper, from
 * Ctrl+C or from the context menu. Initialize must run first: it stores the view model, fetches
 * the flowsheet's helper and builds the command that the other methods rely on. A copy drops
 * graphical flowsheet nodes from the selection and zeroes the paste count. It then records a lone
 * model or variable reference, clearing the copied reference on every open simulation first. It
 * resets the paste position, sets it to the selection's top-left anchor and passes the sim objects
 * to the flowsheet.
 */
using SimCentral.Client.View.CopyPaste;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using Syncfusion.UI.Xaml.Diagram;
using System.ComponentModel.Composition;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CopyManager : IMenuStrategy, ISimEditorPlugin
    {
        private ISimulationEditorDiagramViewModel editorViewModel;
        private readonly IClientDataModel clientDataModel;

        private ICopyPasteHelper copyPasteHelper;

        /// <summary>
        /// Gets or sets the CopyCommand
        /// </summary>
        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.C)]
        public ICommand CopyCommand { get; set; }

        /// <summary>
        /// Gets the position order of this menu when gettting menu options that should appear on the editor's context menu.  The position is like an index and decimal values are acceptable.  Lower values appear higher in the menu.
        /// </summary>
        public double MenuOrder
        {
            get
            {
                // Lower values appear higher, so 499 puts Copy just above Delete, whose order is
                // 500.
                return 499;
            }
        }

        [ImportingConstructor]
        public CopyManager(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        /// <summary>
        /// Initializes the required members of the service to copy the function block on Ctrl-C through the editor viewModel
        /// </summary>
        /// <param name="canvas">Canvas on which to copy functional block</param>
        /// <param name="viewModel">ViewModel associated with thhis service</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            // Throws before any field is assigned, so a failed call leaves the previous state in
            // place.
            viewModel.ThrowIfNullArgument("viewModel", string.Empty);
            editorViewModel = viewModel;
            // The helper belongs to this editor's flowsheet, and every copy step writes into it.
            copyPasteHelper = editorViewModel.Flowsheet.CopyPasteHelper();
            CopyCommand = new DelegateCommand(CopySelectedItems);
        }

        /// <summary>
        /// Retrieve context menu options associated with the selection menu type.
        /// </summary>
        /// <param name="menuType">The type of menu that should be retrieved.</param>
        /// <returns>The List that contains the menu objects associated with this object.</returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Diagram and graphical flowsheet menus get null, meaning no Copy entry; every other
            // menu type gets exactly one item.
            if (menuType == MenuType.Diagram || menuType == MenuType.GraphicalFlowsheet)
            {
                return null;
            }

            // for copying items
            return new List<IMenuItem>
            {
                 ContextMenuUtility.GetMenuItem(this.editorViewModel.GetPlugin<ISimEditorCacheMenu>(), SimEditorResources.Copy, CopyCommandInputGestureHelper, CopyCommand)
            };
        }

        /// <summary>
        /// Dispose of resources while closing flowsheet
        /// </summary>
        public void Dispose()
        {
            // After this, the class needs Initialize again before its command or menu can be used.
            this.CopyCommand = null;
            this.editorViewModel = null;
        }

        private void CopySelectedItems(object args)
        {
            // Graphical flowsheet nodes are never copied; a selection made only of them does
            // nothing.
            var selectedItems = this.editorViewModel.GetSelectedItems().Where(a => a.SimObject.EOType != "GraphicalFlowsheet").ToList();

            if (selectedItems.Count <= 0)
            {
                return;
            }

            // Zeroing the count makes the next paste the first one for this new copy.
            this.copyPasteHelper.PasteOperationCount = 0;
            this.UpdatePasteProperties(selectedItems);
            // The reset has to come before CalculateCopyPosition so that the new anchor replaces
            // the old paste position.
            this.ResetDestinationPosition();
            this.CalculateCopyPosition(selectedItems);

            this.editorViewModel.Flowsheet.CopySelectedSimObjects(GetSelectedSimObjects(selectedItems));
        }

        /// <summary>
        /// Lazily yields one object per item in input order without removing duplicates: a model
        /// reference gives its GraphicalObject, any other item its SimObject.
        /// </summary>
        internal static IEnumerable<ISimObject> GetSelectedSimObjects(IEnumerable<IBaseViewModel> selectedItems)
        {
            foreach (var item in selectedItems)
            {
                // unwrap a model reference to its graphical object.
                var model = item as IModelReferenceViewModel;
                if (model != null)
                {
                    yield return model.GraphicalObject;
                    continue;
                }

                yield return item.SimObject;
            }
        }

        private void UpdatePasteProperties(IReadOnlyList<IBaseViewModel> selectedItems)
        {
            // remove copied properties from other flowsheets
            foreach (var simulation in this.clientDataModel.OpenSims)
            {
                // This loop also covers the current simulation, so at most the flowsheet set below
                // keeps a copied reference.
                simulation.MainFlowsheet.CopyPasteHelper().CopiedReferenceModel = null;
            }

            // Only a selection of exactly one model reference or SimVarRefViewModel is remembered;
            // any other selection, including a multi-select, stores null.
            this.copyPasteHelper.CopiedReferenceModel = selectedItems.Count == 1 && (selectedItems[0] is IModelReferenceViewModel || selectedItems[0] is SimVarRefViewModel)
                                  ? selectedItems[0].GraphicalObject
                                  : null;
        }

        private void CalculateCopyPosition(IEnumerable<IBaseViewModel> nodes)
        {
            var point = GetSelectionPosition(nodes);
            // The same anchor serves as both the copy source and the starting paste position.
            this.copyPasteHelper.SourceCopyPoint = point;
            this.copyPasteHelper.SetPastePosition(point);
        }

        /// <summary>
        /// X and Y minima are tracked separately, so the result may not be any single node's
        /// corner. Connectors use their SourcePoint. Empty input would return (double.MaxValue,
        /// double.MaxValue), but CopySelectedItems returns early on an empty selection.
        /// </summary>
        private static Point GetSelectionPosition(IEnumerable<IBaseViewModel> nodes)
        {
            var minX = double.MaxValue;
            var minY = double.MaxValue;
            var point = new Point();

            foreach (var node in nodes)
            {
                var connector = node as ISimConnectorViewModel;
                if (connector != null)
                {
                    var sourcePoint = connector.SourcePoint;
                    point.X = sourcePoint.X;
                    point.Y = sourcePoint.Y;
                }
                else
                {
                    var simNode = (ISimGraphicalObjectViewModel)node;
                    var graphicalObject = node.GraphicalObject;

                    double height = simNode.UnitHeight;
                    var adjustmentX = GetAdjustmentX(node, graphicalObject);
                    // A NaN height falls back to 50, which gives a half-height of 25.
                    var adjustmentY = (double.IsNaN(height) ? 50 : height) / 2;
                    // Degrees become negated radians, so a RotateAngle of 90 gives -π/2.
                    var angle = (-Math.PI * graphicalObject.RotateAngle) / 180;

                    // Treats the offset as the centre and subtracts the rotated half-extents. With
                    // OffsetX 300, OffsetY 200, width 100, height 40 and no rotation, the point is
                    // (250, 180). At 90° the half-extents swap and it becomes (280, 150).
                    point.X = GetSelectionOffsetX(graphicalObject, angle, adjustmentX, adjustmentY);

                    point.Y = GetSelectionOffsetY(graphicalObject, angle, adjustmentX, adjustmentY);
                }

                if (point.Y < minY)
                {
                    minY = point.Y;
                }

                if (point.X < minX)
                {
                    minX = point.X;
                }
            }

            return new Point(minX, minY);
        }

        private static double GetSelectionOffsetY(IGraphicalObject graphicalObject, double angle, double adjustmentX, double adjustmentY)
        {
            // The absolute sine and cosine terms give the half-height of the rotated bounding box,
            // whatever the sign of the angle.
            return graphicalObject.OffsetY - ((Math.Abs(Math.Sin(angle) * adjustmentX)) + (Math.Abs(Math.Cos(angle) * adjustmentY)));
        }

        private static double GetSelectionOffsetX(IGraphicalObject graphicalObject, double angle, double adjustmentX, double adjustmentY)
        {
            return graphicalObject.OffsetX - ((Math.Abs(Math.Cos(angle) * adjustmentX)) + (Math.Abs(Math.Sin(angle) * adjustmentY)));
        }

        /// <summary>
        /// Returns half the node's width. The fallback width is 50, or 150 for a variable reference
        /// that shows its unit and has a ReferenceObject. A NaN width therefore yields 25 or 75,
        /// and a real width always wins.
        /// </summary>
        private static double GetAdjustmentX(IBaseViewModel node, IGraphicalObject graphicalObject)
        {
            double adjustmentX = 50;
            var variableObject = node.SimObject as IVariableReference;
            if (variableObject != null)
            {
                var varRef = (SimVarRefViewModel)node;
                adjustmentX = varRef.IsUnitHidden || variableObject.ReferenceObject == null ? 50 : 150;
            }

            adjustmentX = (double.IsNaN(graphicalObject.Width) ? adjustmentX : graphicalObject.Width) / 2;
            return adjustmentX;
        }

        private void ResetDestinationPosition()
        {
            this.copyPasteHelper.ResetPastePosition();
        }

        /// <summary>
        /// Text shown beside the Copy menu item; the key binding itself comes from the
        /// GestureCommand attribute on CopyCommand.
        /// </summary>
        public static string CopyCommandInputGestureHelper { get; } = "Ctrl+C";
    }

}
