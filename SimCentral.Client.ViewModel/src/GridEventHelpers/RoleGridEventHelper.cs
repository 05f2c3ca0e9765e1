namespace SimCentral.Client.ViewModel.GridEventHelpers
{
    using Infragistics.Windows.DataPresenter;
    using Infragistics.Windows.DataPresenter.Events;
    using Infragistics.Windows.Editors;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.Shared.Helpers;
    using SimCentral.Client.ViewModel.Roles;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;

    /// <summary>
    /// Holds state across one edit: OldString is captured when editing starts and NewName when it
    /// ends, so Started must run before Ended on the same cell.
    /// </summary>
    public class RoleGridEventHelper : IxvotoViewModelBase
    {
        /// <summary>
        /// Defines the CellType
        /// </summary>
        public string CellType { get; set; }

        /// <summary>
        /// Defines the OldString
        /// </summary>
        public string OldString { get; set; }

        /// <summary>
        /// Defines the NewName
        /// </summary>
        public string NewName { get; set; }

        /// <summary>
        /// Defines the RoleItem
        /// </summary>
        public RoleItemViewModel RoleItem { get; set; }

        /// <summary>
        /// The GridEditModeEnded
        /// </summary>
        /// <param name="sender">The <see cref="object"/></param>
        /// <param name="e">The <see cref="EditModeEndedEventArgs"/></param>
        public void GridEditModeEnded(object sender, EditModeEndedEventArgs e)
        {
            SetActiveRecord(sender);
            RoleItem = e.Cell.Record.DataItem as RoleItemViewModel;
            // RoleItem is assigned before TryGetRoleItem, which asserts it is not null.
            if (TryGetRoleItem(e.Cell.Field.Name, e.Editor.Value))
                RenameRole(e.Editor);
        }

        /// <summary>
        /// The TryGetRoleItem
        /// </summary>
        /// <param name="fieldName">The <see cref="string"/></param>
        /// <param name="value">The <see cref="object"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool TryGetRoleItem(string fieldName, object value)
        {
            if (fieldName == "Name")
            {
                AssertUtilities.IsNotNull(RoleItem);
                NewName = value?.ToString();
                // The displayed name is put back to the old one; the new name is held in NewName
                // and sent to the server, so the grid does not show a rename the server has not
                // accepted.
                RoleItem.Name = OldString;
                return NewName != null;
            }
            return false;
        }

        /// <summary>
        /// The SetActiveRecord
        /// </summary>
        /// <param name="sender">The <see cref="object"/></param>
        private static void SetActiveRecord(object sender)
        {
            var grid = sender as XamDataGrid;
            if (grid?.ActiveRecord != null)
                grid.ActiveRecord.IsSelected = true;
        }

        /// <summary>
        /// The RenameRole
        /// </summary>
        /// <param name="editor">The <see cref="Control"/></param>
        public void RenameRole(Control editor)
        {
            // A change in letter case only, such as "Admin" to "admin", is not sent to the server.
            if (!NewName.Equals(OldString, StringComparison.OrdinalIgnoreCase))
            {
                // The handler is attached for each rename request and detaches itself once an
                // error message arrives.
                ServerFactory.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                ServerFactory.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
                // The editor is registered so the server call can pass its Uid as the key that
                // error messages are routed back to.
                editor.RegisterDependencyObject();
                ServerFactory.ClientDataAccess.RenameRole(OldString, NewName, editor.Uid);
            }
        }

        /// <summary>
        /// The GridEditModeStarted
        /// </summary>
        /// <param name="sender">The <see cref="object"/></param>
        /// <param name="e">The <see cref="EditModeStartedEventArgs"/></param>
        public void GridEditModeStarted(object sender, EditModeStartedEventArgs e)
        {
            EditModeStarted(e);
        }

        /// <summary>
        /// The GridCellChanged
        /// </summary>
        /// <param name="sender">The <see cref="object"/></param>
        /// <param name="e">The <see cref="CellChangedEventArgs"/></param>
        public void GridCellChanged(object sender, CellChangedEventArgs e)
        {
            var field = e.Cell.Field;
            // Only combo box edits in the grid are handled here.
            if (sender is XamDataGrid && e.Editor is XamComboEditor combo)
                ResetRoleName(field.Name, (string)e.Editor.Value, combo.ComboBox);
        }

        /// <summary>
        /// The ResetRoleName
        /// </summary>
        /// <param name="fieldName">The <see cref="string"/></param>
        /// <param name="value">The <see cref="string"/></param>
        /// <param name="comboBox">The <see cref="ComboBox"/></param>
        public static void ResetRoleName(string fieldName, string value, ComboBox comboBox)
        {
            if ((fieldName == "SimulationManagerFilter" || fieldName == "ModelLibraryFilter")
                && value == "Create Filter...")
                comboBox.Text = " ";
        }

        /// <summary>
        /// The EditModeStarted
        /// </summary>
        /// <param name="e">The <see cref="EditModeEventArgs"/></param>
        private void EditModeStarted(EditModeEventArgs e)
        {
            if (e != null)
            {
                // OldString is only refreshed for string cells, so non-string edits keep the last
                // captured name.
                CellType = e.Cell.Field.DataType.Name;
                SetOldString(e.Cell.ConvertedValue as string);
            }
        }

        /// <summary>
        /// The SetOldString
        /// </summary>
        /// <param name="convertedValue">The <see cref="string"/></param>
        public void SetOldString(string convertedValue)
        {
            if (CellType == "String" && convertedValue != null)
                OldString = convertedValue;
        }

        /// <summary>
        /// The DeletingRoles
        /// </summary>
        /// <param name="sender">The <see cref="object"/></param>
        /// <param name="e">The <see cref="RecordsDeletingEventArgs"/></param>
        public void DeletingRoles(object sender, RecordsDeletingEventArgs e)
        {
            // The grid's own confirmation prompt is turned off before the delete request is sent.
            e.DisplayPromptMessage = false;
            // The names are copied into a list first, so the request does not depend on the
            // deleting records after this call; records that are not role rows are skipped.
            IEnumerable<string> selectedRoleNames = e.Records.OfType<DataRecord>()
                .Select(r => r.DataItem).OfType<RoleItemViewModel>().Select(vm => vm.Name).ToList();
            DeletingRoles(selectedRoleNames);
        }

        /// <summary>
        /// The DeletingRoles
        /// </summary>
        /// <param name="rolesToDelete">The <see cref="IEnumerable{string}"/></param>
        internal static void DeletingRoles(IEnumerable<string> rolesToDelete)
        {
            ServerFactory.ClientDataAccess.DeleteRoles(rolesToDelete);
        }

        /// <summary>
        /// The RolesDeleted
        /// </summary>
        /// <param name="sender">The <see cref="object"/></param>
        /// <param name="e">The <see cref="RecordsDeletedEventArgs"/></param>
        public void RolesDeleted(object sender, RecordsDeletedEventArgs e)
        {
            var grid = sender as XamDataGrid;
            AssertUtilities.IsNotNull(grid);
            // Reselects and focuses the record that becomes active after deletion, so keyboard use
            // can continue in the grid.
            if (grid.ActiveRecord != null)
            {
                grid.ActiveRecord.IsSelected = true;
                grid.ActiveRecord.DataPresenter.Focus();
            }
        }

        /// <summary>
        /// The DataAccessErrorMessageReceived
        /// </summary>
        /// <param name="key">The <see cref="string"/></param>
        /// <param name="message">The <see cref="string"/></param>
        public void DataAccessErrorMessageReceived(string key, string message)
        {
            // The key is the editor Uid passed with the rename request, so the message is shown
            // beside the edited cell.
            key.ValidateText(message, false);
            ServerFactory.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
        }
    }
}
