/*
 * Adds a Paste Reference command and a Diagram menu entry that paste copied references at the
 * helper's paste position. It follows the same Initialize, execute and Dispose cycle as
 * PasteManager. Unlike PasteManager, it places items at PastePosition as is, without offsets or
 * connector points, and leaves PasteOperationCount unchanged. The command can run only while the
 * helper holds a copied reference model.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Extensions;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using System.Globalization;
using Syncfusion.UI.Xaml.Diagram;
using SimCentral.Client.Shared.Helpers;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PasteReferenceManager: IMenuStrategy, ISimEditorPlugin
    {
        private ISimulationEditorDiagramViewModel editorViewModel;
        private IClientDataModel clientDataModel;
        private ICopyPasteHelper copyPasteHelper;

        [ImportingConstructor]
        public PasteReferenceManager(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        #region public properties

        public ICommand PasteReferenceCommand { get; set; }
        internal IFlowsheet Flowsheet { get; private set; }
        #endregion

        #region IMenuStrategy Members

        /// <summary>
        /// PasteManager reports 1001, so this entry's order value is one higher.
        /// </summary>
        public double MenuOrder { get { return 1002; } }

        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            // Throws on a null view model before any field is set.
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(viewModel, "viewModel");

            editorViewModel = viewModel;
            copyPasteHelper = Helper.CopyPasteHelper(editorViewModel.Flowsheet);

            PasteReferenceCommand = new DelegateCommand(PasteCopiedItems, CanExecutePaste);
            Flowsheet = editorViewModel.Flowsheet;
        }

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            if (menuType != MenuType.Diagram)
            {
                return null;
            }
            // Unlike the Paste entry, this item is built without a gesture hint.
            return new List<IMenuItem>
                       {
                           ContextMenuUtility.GetMenuItem(editorViewModel.GetPlugin<ISimEditorCacheMenu>(), SimEditorResources.PasteReference, PasteReferenceCommand)
                       };
        }

        public void Dispose()
        {
            PasteReferenceCommand = null;
            editorViewModel = null;
            Flowsheet = null;
            clientDataModel = null;
        }

        #endregion

        private bool CanExecutePaste(object parameter)
        {
            // Depends only on the helper, not on clientDataModel, so it ignores IsPasteEnable and
            // is not affected by Dispose clearing that field.
            return copyPasteHelper.CopiedReferenceModel != null;
        }

        private void PasteCopiedItems(object args)
        {
            ClearSelectedNodes();
            SelectedOnCreate.EnableFor(editorViewModel.Flowsheet.Sim);
            InvokeFlowsheetPaste();
        }

        private void ClearSelectedNodes()
        {
            // The foreach casts every selected item to ISimGraphicalObjectViewModel, and ToList
            // takes a snapshot before any flag changes.
            foreach (ISimGraphicalObjectViewModel item in editorViewModel.GetSelectedItems().ToList())
            {
                item.IsSelected = false;
            }
        }

        private Dictionary<string, double> GetGraphicalDoublesForPaste()
        {
            // The paste position goes in unchanged; for example, a position of (300, 200) yields X
            // 300 and Y 200.
            var pastePosition = copyPasteHelper.PastePosition;
            var doublesCollection = new Dictionary<string, double>
                {
                    { "X",  pastePosition.X},
                    { "Y",  pastePosition.Y}
                };
            return doublesCollection;
        }

        private void InvokeFlowsheetPaste()
        {
            Dictionary<string, double> doublesCollection = GetGraphicalDoublesForPaste();
            // Sends "0" when there is no graphical flowsheet; the id is formatted with the
            // invariant culture.
            string parentFlowsheetId = editorViewModel.GraphicalFlowsheet != null ? editorViewModel.GraphicalFlowsheet.ObjectId.ToString(CultureInfo.InvariantCulture) : "0";
            Flowsheet.PasteReferences(doublesCollection, parentFlowsheetId);
        }
    }
}
