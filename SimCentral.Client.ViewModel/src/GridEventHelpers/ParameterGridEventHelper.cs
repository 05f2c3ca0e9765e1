namespace SimCentral.Client.ViewModel.GridEventHelpers
{
    using Infragistics.Windows.DataPresenter;
    using Infragistics.Windows.DataPresenter.Events;
    using Infragistics.Windows.Editors;
    using SimCentral.Client.ViewModel.Base;
    using SimCentral.Client.Shared.Helpers;
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// Defines the <see cref="ParameterGridEventHelper" />
    /// </summary>
    public class ParameterGridEventHelper : SimObjectGridEventHelper
    {
        /// <summary>
        /// The GridEditModeEnded
        /// </summary>
        /// <param name="sender">The <see cref="object"/></param>
        /// <param name="e">The <see cref="EditModeEndedEventArgs"/></param>
        public void GridEditModeEnded(object sender, EditModeEndedEventArgs e)
        {
            // Only the ParameterEnumValue field on a grid whose DataContext is an
            // EditorViewModelBase gets enumeration handling; every other edit, or an enum edit
            // with no parameter view model for the row, goes to the shared EditModeEnded.
            var field = e.Cell.Field;
            var grid = sender as XamDataGrid;
            if (grid != null && field.Name == "ParameterEnumValue")
            {
                var viewModel = grid.DataContext as EditorViewModelBase;
                if (viewModel != null)
                {
                    var row = e.Cell.Record.DataItemIndex;
                    // Returning here skips the shared EditModeEnded, both when a value was added
                    // and when the cell was marked invalid.
                    if (UpdateParameter(e, viewModel, row)) return;
                }
            }
            base.EditModeEnded(sender, e);
        }

        /// <summary>
        /// The UpdateParameter
        /// </summary>
        /// <param name="e">The <see cref="EditModeEndedEventArgs"/></param>
        /// <param name="viewModelBase">The <see cref="EditorViewModelBase"/></param>
        /// <param name="row">The <see cref="int"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool UpdateParameter(EditModeEndedEventArgs e, EditorViewModelBase viewModelBase, int row)
        {
            var parameterViewModel = viewModelBase.GetParameterViewModel(row);
            if (parameterViewModel != null)
            {
                // The trimmed text is written back into the editor, so the cell shows exactly what
                // is checked and stored; "  a " becomes "a".
                e.Editor.Text = e.Editor.Text.Trim();
                var value = e.Editor.Text;
                var parameter = parameterViewModel.Parameter;
                // A new allowed value is appended and ends handling; otherwise the value is empty,
                // a duplicate, or has a disallowed character, and only the last case marks the
                // cell invalid.
                if (UpdateParameterValue(value, parameter)) return true;
                if (InvalidateControl(e, value)) return true;
            }
            return false;
        }

        /// <summary>
        /// The InvalidateControl
        /// </summary>
        /// <param name="e">The <see cref="EditModeEndedEventArgs"/></param>
        /// <param name="value">The <see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool InvalidateControl(EditModeEndedEventArgs e, string value)
        {
            // An empty string matches the pattern, so empty input and duplicates return false here
            // and fall through to the shared handler without an error.
            if (!allowedEnumerationValues.IsMatch(value))
            {
                // The old error is cleared before a new one is set, so repeated bad edits show
                // only one message.
                e.Editor.ClearInvalid(XamNumericEditor.IsEnabledProperty);
                BindingExpressionHelper.ValidateValueEditor(
                    "Special characters , (comma) < (less than), > (greater than), & (ampersand). \" (quote), and ' (apostrophe) are not allowed.",
                    e.Editor,
                    XamNumericEditor.IsEnabledProperty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The UpdateParameterValue
        /// </summary>
        /// <param name="value">The <see cref="string"/></param>
        /// <param name="parameter">The <see cref="IParameter"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool UpdateParameterValue(string value, IParameter parameter)
        {
            // The values edited so far (the server values until the first edit) are the base. The
            // duplicate check is ordinal and case-sensitive: with values "Low,High", "High" is
            // rejected but "high" is added.
            var enumValues = parameter.GuiParameterEnumValues ?? parameter.ServerParameterEnumValues;
            if (!string.IsNullOrEmpty(value)
                && allowedEnumerationValues.IsMatch(value)
                && !enumValues.Split(',').ToList()
                    .Any(d => d.Equals(value, StringComparison.Ordinal)))
            {
                // The new value is added to the previous GUI list, so values added before it stay:
                // "Low,High" plus "Mid" gives "Low,High,Mid", and then plus "Top"
                // "Low,High,Mid,Top".
                parameter.GuiParameterEnumValues = string.IsNullOrEmpty(enumValues)
                    ? value
                    : string.Join(",", enumValues, value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The GridCellChanged
        /// </summary>
        /// <param name="sender">The <see cref="object"/></param>
        /// <param name="e">The <see cref="CellChangedEventArgs"/></param>
        public void GridCellChanged(object sender, CellChangedEventArgs e)
        {
            var grid = sender as XamDataGrid;
            if (grid != null)
            {
                // Type and flag edits are applied only to rows backed by an
                // EditorBaseParameterViewModel that has a ClientDataModel.
                var modelEditorParameterViewModel = e.Cell.Record.DataItem as EditorBaseParameterViewModel;
                if (modelEditorParameterViewModel != null
                    && modelEditorParameterViewModel.ClientDataModel != null
                    && grid.DataContext is EditorViewModelBase)
                {
                    UpdateParameter(modelEditorParameterViewModel, e);
                }
            }
        }

        /// <summary>
        /// The UpdateParameter
        /// </summary>
        /// <param name="modelEditorParameterViewModel">The <see cref="EditorBaseParameterViewModel"/></param>
        /// <param name="e">The <see cref="CellChangedEventArgs"/></param>
        private static void UpdateParameter(EditorBaseParameterViewModel modelEditorParameterViewModel,
            CellChangedEventArgs e)
        {
            if (e.Cell.Field.Name.Equals("ParameterType", StringComparison.OrdinalIgnoreCase))
            {
                // The ParameterType column is expected to use a XamComboEditor whose selected item
                // is a VariableType; any other editor or a null selection throws here.
                var value = ((VariableType)((XamComboEditor)e.Editor).SelectedItem).VarType;
                modelEditorParameterViewModel.ParameterType = value;
            }
            else
            {
                // Fields with no case in HandleBooleanProperties are ignored.
                HandleBooleanProperties(modelEditorParameterViewModel, e.Cell.Field.Name, e.Editor.Value);
            }
        }

        /// <summary>
        /// The HandleBooleanProperties
        /// </summary>
        /// <param name="modelEditorParameterViewModel">The <see cref="EditorBaseParameterViewModel"/></param>
        /// <param name="key">The <see cref="string"/></param>
        /// <param name="value">The <see cref="object"/></param>
        internal static void HandleBooleanProperties(EditorBaseParameterViewModel modelEditorParameterViewModel, string key, object value)
        {
            // Key matching is exact and case-sensitive, unlike the ParameterType check above.
            switch (key)
            {
                case "IsFavorite":
                    if (value != null)
                        modelEditorParameterViewModel.IsFavorite = (bool)value;
                    break;
                // IsInvariant is nullable, so a cleared (null) value is stored; the other flags
                // keep their current value when the editor gives null.
                case "IsInvariant":
                    modelEditorParameterViewModel.IsInvariant = (bool?)value;
                    break;
                case "Required":
                    if (value != null)
                        modelEditorParameterViewModel.Required = (bool)value;
                    break;
                case "IsGlobal":
                    if (value != null)
                        modelEditorParameterViewModel.IsGlobal = (bool)value;
                    break;
                case "ConnectToTopLevel":
                    if (value != null)
                        modelEditorParameterViewModel.ConnectToTopLevel = (bool)value;
                    break;
            }
        }

        /// <summary>
        /// Defines the allowedEnumerationValues
        /// </summary>
        private readonly Regex allowedEnumerationValues = new Regex("^[a-zA-Z0-9!@#$%^*()_+\\-=\\[\\]{};~:\\\\|.\\/?\\s]*$");
    }
}
