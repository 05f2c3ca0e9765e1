/*
 * Provides the commands a subflowsheet tab uses on the editor canvas: rename, close, delete, and
 * opening the flowsheet in the property inspector. Initialize must run first, because it stores
 * the editor view model that every handler reads and it creates the commands. Rename has two entry
 * paths, the text editor itself or a context menu item, and both give the editor a fresh Uid, copy
 * it to editorViewModel.UniqueId, register it with BindingExpressionHelper and attach a one-shot
 * error handler. Dispose detaches that handler and drops the view model.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.SimEditor.Helpers;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using SimCentral.Client.SimEditor.ViewModel.Service;
using SimCentral.Client.Shared;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Editors;
using static SimCentral.Client.DataServices.DataModel.Simulation;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    /// <summary>
    /// NonShared creation gives each importer its own instance, so each editor gets its own copy of
    /// this state.
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SimEditorSubFlowsheetManager : ISimEditorSubFlowsheetManager, ISimEditorPlugin
    {
        /// <summary>
        /// Assigned in Initialize and cleared in Dispose; every command handler dereferences it.
        /// </summary>
        private ISimulationEditorDiagramViewModel editorViewModel;

        private readonly IClientDataModel clientDataModel;

        private readonly IMessageBus messageBus;

        private readonly IDisplayMessageService displayMessageService;

        private readonly ISharedPaneManagerServices sharedPaneManagerService;

        #region MefConstructor

        [ImportingConstructor]
        public SimEditorSubFlowsheetManager(IClientDataModel clientDataModel,IMessageBus messageBus, IDisplayMessageService displayMessageService,
        ISharedPaneManagerServices sharedPaneManagerService)
        {
            this.clientDataModel = clientDataModel;
            this.messageBus = messageBus;
            this.displayMessageService = displayMessageService;
            this.sharedPaneManagerService = sharedPaneManagerService;
        }

        #endregion


        /// <summary>
        /// The commands stay null until this runs, so any binding made earlier sees no command.
        /// </summary>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            viewModel.ThrowIfNullArgument("viewModel", "");
            editorViewModel = viewModel;
            FullPropertiesCommand = new DelegateCommand(ShowProperties);
            ChangedSpecificationsCommand = new DelegateCommand(ShowSpecifications);
            DeleteCommand = new DelegateCommand(Delete);
            CloseCommand = new DelegateCommand(Close);
            RenameCommand = new DelegateCommand(Rename);
        }

        public ICommand FullPropertiesCommand { get; private set; }

        public ICommand ChangedSpecificationsCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }

        public ICommand RenameCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }
        public void Rename(object parameter)
        {
            AssertUtilities.IsNotNull(parameter);
            // The branch is chosen from the parameter's ToString text, and the as-cast result is
            // then asserted non-null, so an object whose text matches but is not a XamTextEditor
            // fails the assertion.
            if (parameter.ToString().Contains("XamTextEditor"))
            {
                XamTextEditor textEditor = parameter as XamTextEditor;
                AssertUtilities.IsNotNull(textEditor);
                // A new Guid on every rename ties this particular editor to the view model's
                // UniqueId for the error message that may follow.
                textEditor.Uid = Guid.NewGuid().ToString();
                // Whitespace is trimmed before the value reaches the source, so "  Sub1 " is
                // written as "Sub1".
                textEditor.Text = textEditor.Text.Trim();
                editorViewModel.UniqueId = textEditor.Uid;
                BindingExpressionHelper.RegisterDependencyObject(textEditor); // To Register Only this events
                // Subscribed at most once and removed in the handler after the first message,
                // so repeated renames without an error reply keep a single handler.
                clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                clientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
                // Enters edit mode only when nothing is selected, so a selection the user already
                // made is left as it is.
                SetReadOnlyMode(textEditor);
                // The value is pushed to its source explicitly here; with no binding on
                // ValueProperty nothing is written.
                var valueBinding = textEditor.GetBindingExpression(ValueEditor.ValueProperty);
                if (valueBinding != null)
                    valueBinding.UpdateSource();
            }
            else
            {
                // Menu items and text boxes come through here.
                CheckRenameStatus(parameter);
            }
        }

        /// <summary>
        /// Detaching itself after the first message means one error per subscription reaches
        /// ValidateText.
        /// </summary>
        private void DataAccessErrorMessageReceived(string key, string message)
        {
            BindingExpressionHelper.ValidateText(key, message, false);
            clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
        }

        /// <summary>
        /// A MenuItem starts editing on the XamTextEditor its context menu was opened on; a TextBox
        /// goes to RevertValue, and for a MenuItem the TextBox cast yields null, so RevertValue
        /// does nothing.
        /// </summary>
        private void CheckRenameStatus(dynamic parameter)
        {
            var menuItem = parameter as System.Windows.Controls.MenuItem;
            if (menuItem != null)
            {
                var contextMenu = menuItem.Parent as System.Windows.Controls.ContextMenu;
                if (contextMenu != null && contextMenu.PlacementTarget is XamTextEditor)
                {
                    ValidationToAllowEdit(contextMenu);
                }
            }
            var paramTextBox = parameter as TextBox;
            RevertValue(paramTextBox);
        }

        /// <summary>
        /// Does the same tagging and subscription as Rename, but only opens the editor for input
        /// with all text selected, without trimming or updating the source.
        /// </summary>
        private void ValidationToAllowEdit(System.Windows.Controls.ContextMenu parent)
        {
            // The direct cast holds because the caller has already checked that PlacementTarget is
            // a XamTextEditor.
            XamTextEditor textEditor = (XamTextEditor) (parent.PlacementTarget);
            textEditor.Uid = Guid.NewGuid().ToString();
            editorViewModel.UniqueId = textEditor.Uid;
            BindingExpressionHelper.RegisterDependencyObject(textEditor); // To Register Only this control for events
            clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            clientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
            ((XamTextEditor)(parent.PlacementTarget)).StartEditMode();
            ((XamTextEditor)(parent.PlacementTarget)).SelectAll();
        }

        /// <summary>
        /// Restores the flowsheet name only when all three conditions hold: the box is empty, the
        /// rename rule rejects that text, and WPF reports validation errors on the box.
        /// </summary>
        private void RevertValue(TextBox paramTextBox)
        {
            if (paramTextBox != null && string.IsNullOrEmpty(paramTextBox.Text))
            {
                var rule = new RenameSimulationValidationRule();
                ValidationResult result = rule.Validate(paramTextBox.Text, CultureInfo.CurrentCulture);
                if (result.IsValid == false && Validation.GetErrors(paramTextBox).Count != 0)
                {
                    paramTextBox.Text = editorViewModel.Flowsheet.Name;
                }
            }
        }

        private static void SetReadOnlyMode(XamTextEditor paramXamTextEditor)
        {
            if (string.IsNullOrEmpty(paramXamTextEditor.SelectedText))
            {
                paramXamTextEditor.StartEditMode();
                paramXamTextEditor.SelectAll();
            }
        }

        /// <summary>
        /// Does nothing when there is no Flowsheet; the event carries the graphical flowsheet, not
        /// the Flowsheet itself.
        /// </summary>
        private void Close(dynamic obj)
        {
            if (editorViewModel.Flowsheet != null)
            {
                var graphicalFlowsheet = editorViewModel.GraphicalFlowsheet;
                messageBus.Publish(new CloseFlowsheetEvent() { Flowsheet = graphicalFlowsheet });
            }
        }

        /// <summary>
        /// ShowProperties and ShowSpecifications open the same pane for the same flowsheet and
        /// differ only in the boolean passed to ShowPane: false here, true for specifications.
        /// </summary>
        private void ShowProperties(object parameter)
        {
            IDictionary<string, string> nameAndData = GetFlowsheetModelNames();
            sharedPaneManagerService.ShowPane(RightSidePanePathHint.PropertyInspector.ToString(),
                editorViewModel.Flowsheet, false, nameAndData); 
        }

        private void ShowSpecifications(object parameter)
        {
            IDictionary<string, string> nameAndData = GetFlowsheetModelNames();
            sharedPaneManagerService.ShowPane(RightSidePanePathHint.PropertyInspector.ToString(),
                editorViewModel.Flowsheet, true, nameAndData);
        }

        /// <summary>
        /// Nodes and connectors are both searched, keeping those whose SimObject EOType is "Model";
        /// two models named M1 and M2 give FilterData "M1,M2", and none gives "0".
        /// </summary>
        private IDictionary<string, string> GetFlowsheetModelNames()
        {
            var nameAndData = new Dictionary<string, string>();
            var graphicalFlowsheet = editorViewModel.GraphicalFlowsheet;
            var modelReferenceModels =
                editorViewModel.Nodes.OfType<IBaseViewModel>()
                    .Concat(editorViewModel.Connectors.OfType<IBaseViewModel>())
                    .Where(a => a.SimObject.EOType == "Model").ToList();
            // A new dictionary is built on every call, so adding these two fixed keys can't
            // collide.
            nameAndData.Add("CustomName", graphicalFlowsheet.Name);
            nameAndData.Add("FilterData", modelReferenceModels.Any()
                ? string.Join(",", modelReferenceModels.Select(a => a.SimObject.Name)): 
                "0");
            return nameAndData;
        }

        /// <summary>
        /// Deletion is refused while the flowsheet still owns children; otherwise it needs an OK
        /// from the user before RequestDelete.
        /// </summary>
        private void Delete(dynamic obj)
        {
            string caption = SimEditorResources.DeleteFlowsheetNodeCaption;
            var fs = editorViewModel.GraphicalFlowsheet;
            // Ownership is matched by comparing each child's OwnerFlowsheetId ordinally, so
            // case-sensitively, with the ObjectId formatted in the invariant culture; children
            // with a null owner id never match.
            if (
                editorViewModel.Flowsheet.Children.Any(
                    a =>
                        a.OwnerFlowsheetId != null && a.OwnerFlowsheetId.Equals(fs.ObjectId.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal)))
            {
                string message = SimEditorResources.DoNotDeleteFlowSheetNodesMessage;
                displayMessageService.DisplayMessage(message, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            string messageToDisplay = SimEditorResources.DeleteFlowSheetNodesMessage;
            var result = this.displayMessageService.DisplayMessage(messageToDisplay, caption, MessageBoxButton.OKCancel,
                MessageBoxImage.Question);
            // Cancel, or closing the dialog, leaves the flowsheet untouched.
            if (result == MessageBoxResult.OK)
            {
                fs.RequestDelete();
            }
        }

        /// <summary>
        /// Detaching the error handler here removes the data access layer's reference to this
        /// instance.
        /// </summary>
        public void Dispose()
        {
            //Setting null, since this plugin will stay alive intill the SES is open.
            clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            DeleteCommand = null;
            CloseCommand = null;
            RenameCommand = null;
            editorViewModel = null;
        }
    }
}
