/*
 * Adds a Paste command and a Diagram context-menu entry to the simulation editor, and pastes
 * copied objects onto the flowsheet with an offset that grows with each paste. Initialize must run
 * first: it stores the view model, gets the copy-paste helper for its flowsheet and builds the
 * command. Running the command clears the current selection, calls SelectedOnCreate.EnableFor and
 * bumps the helper's PasteOperationCount. It then computes the X/Y shift and the connector end
 * points and passes them, with the parent flowsheet id, to PasteSimObjects.
 */
using SimCentral.Client.View.CopyPaste;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.Extensions;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using Syncfusion.UI.Xaml.Diagram;
using IConnector = Syncfusion.UI.Xaml.Diagram.IConnector;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PasteManager : IMenuStrategy, ISimEditorPlugin
    {
        private ISimulationEditorDiagramViewModel editorViewModel;
        private IClientDataModel clientDataModel;
        private ICopyPasteHelper copyPasteHelper;
        /// <summary>
        /// Per-paste offsets: each repeat paste moves objects 45 right and 30 down, and moves
        /// connector end points 10 down.
        /// </summary>
        private const int ScaleX = 45;
        private const int ScaleY = 30;
        private const int ConnectorScale = 10;

        /// <summary>
        /// The default paste command input gesture helper.
        /// </summary>
        public static string PasteCommandInputGestureHelper { get; } = "Ctrl+V";

        [ImportingConstructor]
        public PasteManager(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        #region Properties
        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.V)]
        public ICommand PasteCommand { get; set; }

        internal IFlowsheet Flowsheet { get; private set; }
        #endregion

        #region IMenuStrategy Members

        public double MenuOrder { get { return 1001; } }

        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            // Throws on a null view model before any field is set.
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(viewModel, "viewModel");

            editorViewModel = viewModel;
            copyPasteHelper = Helper.CopyPasteHelper(editorViewModel.Flowsheet);

            PasteCommand = new DelegateCommand(PasteCopiedItems, CanExecutePaste);
            Flowsheet = editorViewModel.Flowsheet;
        }

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Only the Diagram menu gets an entry; any other menu type gets null rather than an
            // empty list.
            if (menuType != MenuType.Diagram)
            {
                return null;
            }

            return new List<IMenuItem>
            {
                ContextMenuUtility.GetMenuItem(editorViewModel.GetPlugin<ISimEditorCacheMenu>(), SimEditorResources.Paste, PasteCommandInputGestureHelper, PasteCommand)
            };
        }

        public void Dispose()
        {
            PasteCommand = null;
            editorViewModel = null;
            Flowsheet = null;
            clientDataModel = null;
        }

        #endregion

        private bool CanExecutePaste(object parameter)
        {
            // Returns false once Dispose has cleared clientDataModel; otherwise it follows the
            // model's IsPasteEnable flag.
            return clientDataModel != null && clientDataModel.IsPasteEnable;
        }

        private void PasteCopiedItems(object args)
        {
            ClearSelectedNodes();
            // Runs before the paste call, so it is already in effect while PasteSimObjects creates
            // the objects.
            SelectedOnCreate.EnableFor(Flowsheet.Sim);
            InvokeFlowsheetPaste();
        }

        private void ClearSelectedNodes()
        {

            // OfType keeps only IGroupable items, and ToList takes a snapshot before any
            // IsSelected flag changes.
            var selectedElements = editorViewModel.GetSelectedItems().OfType<IGroupable>().ToList();
            foreach (var selectedElement in selectedElements)
                selectedElement.IsSelected = false;
        }

        private Dictionary<string, double> GetGraphicalDoublesForPaste()
        {
            // Must run before the dictionary is built, because it writes the RelativeChangeX/Y
            // values read just below.
            CalculateRelativePastePosition();

            var doublesCollection = new Dictionary<string, double>
                {
                    { "X", copyPasteHelper.RelativeChangeX },
                    { "Y", copyPasteHelper.RelativeChangeY }
                };
            var connectorPositionCollection = InitializeDoublesForConnectorPosition();
            doublesCollection.Add(connectorPositionCollection);
            return doublesCollection;
        }

        private Dictionary<string, double> InitializeDoublesForConnectorPosition()
        {
            var connectorPositionCollection = new Dictionary<string, double>
                {
                    ["StartPointPositionX"] = copyPasteHelper.StartPoint.X,
                    ["StartPointPositionY"] = copyPasteHelper.StartPoint.Y,
                    ["EndPointPositionX"] = copyPasteHelper.EndPoint.X,
                    ["EndPointPositionY"] = copyPasteHelper.EndPoint.Y
                };
            // Example: with PasteOperationCount 3, both the start and end Y move down by 30, while
            // the X coordinates stay unchanged.
            connectorPositionCollection["StartPointPositionY"] += ConnectorScale * copyPasteHelper.PasteOperationCount;
            connectorPositionCollection["EndPointPositionY"] += ConnectorScale * copyPasteHelper.PasteOperationCount;
            return connectorPositionCollection;
        }

        private void CalculateRelativePastePosition()
        {
            int operationCount = copyPasteHelper.PasteOperationCount;
            Point pastePosition = copyPasteHelper.PastePosition;
            // IF user performs a pasteReference/paste operation and navigates to other flowsheet and paste in destination collection
            if (!copyPasteHelper.SourceCopyPoint.Equals(pastePosition))
            {
                // The count passed is one less, so the first paste at a new position gets no
                // stacking offset. Example: source (100, 50), paste position (300, 200) and count
                // 2 give a change of (245, 180).
                CalculateCumulativePastePosition(pastePosition, operationCount - 1);
                return;
            }
            // When the paste position equals the copy point, the offset alone is used; for
            // example, the second paste (count 2) shifts by (90, 60).
            copyPasteHelper.RelativeChangeX = operationCount * ScaleX;
            copyPasteHelper.RelativeChangeY = operationCount * ScaleY;
        }

        private void CalculateCumulativePastePosition(Point destinationPastePoint, int operationCount)
        {
            Point sourceCopyPoint = copyPasteHelper.SourceCopyPoint;
            // When both coordinates equal double.MinValue, no destination point is added, leaving
            // the stacking offset minus the source point. For example, a passed count of 1 and
            // source (100, 50) give (-55, -20).
            if (destinationPastePoint.X.Equals(double.MinValue) && destinationPastePoint.Y.Equals(double.MinValue))
            {
                copyPasteHelper.RelativeChangeX = operationCount * ScaleX - sourceCopyPoint.X;
                copyPasteHelper.RelativeChangeY = operationCount * ScaleY - sourceCopyPoint.Y;
                return;
            }
            copyPasteHelper.RelativeChangeX = destinationPastePoint.X - sourceCopyPoint.X + operationCount * ScaleX;
            copyPasteHelper.RelativeChangeY = destinationPastePoint.Y - sourceCopyPoint.Y + operationCount * ScaleY;
        }

        private void InvokeFlowsheetPaste()
        {
            // Incremented first, so the first paste already sees a count of 1 in the offset
            // calculations.
            copyPasteHelper.PasteOperationCount += 1;
            Dictionary<string, double> doublesCollection = GetGraphicalDoublesForPaste();
            // Sends "0" when there is no graphical flowsheet; the invariant culture keeps the id's
            // text independent of the user's locale.
            string parentFlowsheetId = editorViewModel.GraphicalFlowsheet != null ? editorViewModel.GraphicalFlowsheet.ObjectId.ToString(System.Globalization.CultureInfo.InvariantCulture) : "0";
            Flowsheet.PasteSimObjects(doublesCollection, parentFlowsheetId);
        }
    }
}
