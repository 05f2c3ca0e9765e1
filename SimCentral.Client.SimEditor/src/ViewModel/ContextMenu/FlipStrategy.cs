/*
 * Offers vertical and horizontal flip for a selected model reference, both as a context submenu
 * and as a Ctrl+J vertical-flip command. Initialize stores the canvas and editor and creates the
 * command, so the command is null before that call. Both paths end in FlipModel, which sends a
 * FlipX or FlipY graphical string value to the model of the first selected model reference.
 */
using SimCentral.Client.View.CopyPaste;
using System;
using Ixvoto.Utilities.ViewModel;
using Syncfusion.UI.Xaml.Diagram;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System.Globalization;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FlipStrategy : IMenuStrategy
    {
        /// <summary>
        /// Bound to Ctrl+J; it is created in Initialize and can execute only when exactly one model
        /// reference is selected.
        /// </summary>
        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.J)]
        public ICommand VerticalFlip { get; private set; }

        public static string VerticalFlipInputGestureHelper => "Ctrl+J";

        private ISimCanvas canvas;

        private ISimulationEditorDiagramViewModel editor;

        public double MenuOrder => 350;

        private IMenuItem menuItems;

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            if (menuType != MenuType.ConnectorsAndNodes)
            {
                return null;
            }

            // The menu applies only when the first selected node is a model reference; any other
            // node type gets no flip menu.
            var versionNode = editor.GetSelectedNodes().FirstOrDefault() as IModelReferenceViewModel;
            if (versionNode == null)
            {
                return null;
            }
            var menuCache = editor.GetPlugin<ISimEditorCacheMenu>();
            
            menuItems = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.Flip, null);

            var clickCommand = new DelegateCommand<Flip>(FlipModel);

            var verticalMenuItem = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.Vertical, clickCommand);
            verticalMenuItem.CommandParameter = Flip.VerticalFlip;
            // Flip is tested as flags: an item is checked when its bit is set on the node, so a
            // node with Both set checks both items.
            verticalMenuItem.IsChecked = Convert.ToBoolean(versionNode.Flip & Flip.VerticalFlip, CultureInfo.InvariantCulture);
            menuItems.AddMenuItem(verticalMenuItem);

            var horizontalMenuItem = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.Horizontal, clickCommand);
            horizontalMenuItem.CommandParameter = Flip.HorizontalFlip;
            horizontalMenuItem.IsChecked = Convert.ToBoolean(versionNode.Flip & Flip.HorizontalFlip, CultureInfo.InvariantCulture);
            menuItems.AddMenuItem(horizontalMenuItem);

            return new List<IMenuItem>(1) { menuItems };
        }

        // Flip the first selected attached model.
        private void FlipModel(Flip flipType)
        {
            // First throws if no model reference is selected; the menu path only appears when the
            // first selected node is one.
            var modelReference = editor.GetSelectedNodes().OfType<IModelReferenceViewModel>().First();

            // Sends 1 when the model already has this flip, either exactly or through Both, and -1
            // otherwise; for example, a current HorizontalFlip with a vertical request gives -1.
            var newValue = modelReference.Flip == flipType || modelReference.Flip == Flip.Both ? 1 : -1;
            var flipDirection = GetFlipDirection(flipType);

            // The key is FlipX or FlipY depending on the axis, and the value is formatted with the
            // invariant culture so it does not depend on locale.
            var parameters = new Dictionary<string, string> { { flipDirection, newValue.ToString(CultureInfo.InvariantCulture) } };
            modelReference.Model.ChangeModelGraphicalStringValue(parameters, modelReference.GraphicalObject.Name);
        }

        // Get parameter for flipping in X or Y axes based on flip type.
        private static string GetFlipDirection(Flip flipType)
        {
            switch (flipType)
            {
                case Flip.HorizontalFlip:
                    return "FlipX";
                case Flip.VerticalFlip:
                    return "FlipY";
                default:
                    // Only the two single-axis values map to a parameter; any other value,
                    // including Both, throws.
                    throw new System.InvalidOperationException("Invalid Flip Applied");
            }
        }

        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.canvas = canvas;
            VerticalFlip = new DelegateCommand(() => FlipModel(Flip.VerticalFlip), CanExecuteVerticalFlipGesture);
            editor = viewModel;
        }

        // Checks whether context menu command for vertical flip is available.
        private bool CanExecuteVerticalFlipGesture()
        {
            return editor.GetSelectedNodes().OfType<IModelReferenceViewModel>().Count() == 1;
        }

        public void Dispose()
        {
            editor = null;
        }
    }
}
