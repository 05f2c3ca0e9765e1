/*
 * Shared handlers for Infragistics data grid events that turn cell edits, row deletions and
 * clipboard copies into work on sim objects. At edit start the old cell value is recorded. At edit
 * end the row's sim object is resolved and the field name, data type and new value are captured
 * into instance fields. The update routine then picks a Boolean, Double or String path from the
 * captured type. Those fields are state shared between the two edit events, so one instance has to
 * see the start of an edit before its end. Deletes resolve each record's sim object, let CanDelete
 * veto it, and ask the object to remove itself from its collection.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.ViewModel.AssayEditor;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.CurveEditor;
using SimCentral.Client.ViewModel.CutSetEditor;
using SimCentral.Client.ViewModel.FluidEditor;
using SimCentral.Client.ViewModel.FluidEditor.Blends;
using SimCentral.Client.ViewModel.ModelEditor;
using SimCentral.Client.ViewModel.Parameters;
using SimCentral.Client.ViewModel.Variables;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace SimCentral.Client.ViewModel.GridEventHelpers
{
    /// <summary>
    /// Contains event handlers for grid simulation events that are
    /// common in SimCentral and when the code is duplicated across multiple classes
    /// </summary>
    public class SimObjectGridEventHelper
    {
        /// <summary>
        /// Cell text captured when a String cell enters edit mode; it is the prior value for cells
        /// using the text editor.
        /// </summary>
        protected string OldString;
        /// <summary>
        /// Name of the edited field's data type, such as Boolean, Double or String; UpdateSimObject
        /// switches on it.
        /// </summary>
        protected string CellType;
        protected string FieldName;
        protected Object NewValue;
        protected Object OldObject;
        protected bool IsTextCell;
        /// <summary>
        /// Compared case-insensitively with the resolved editor type name to decide whether
        /// OldString or the cell value is the prior string.
        /// </summary>
        private const string TextEditor = "XamTextEditor";
        /// <summary>
        /// Last Double parsed at edit start. A failed parse leaves the previous edit's value here.
        /// It is compared only for Variable fields other than Value.
        /// </summary>
        public double OldValue { get; private set; }
        /// <summary>
        /// Uid of the editor most recently registered for server error messages; rename requests
        /// send it to the server.
        /// </summary>
        protected string LastClientId = null;

        public delegate void SimObjectEditModeEnded<in T>(T simObject) where T : ISimObject;

        /// <summary>
        /// Rows with no resolvable sim object return before any instance field changes, so the
        /// callback is not called for them.
        /// </summary>
        public void UpdateSimObjectRecord<T>(EditModeEventArgs e, SimObjectEditModeEnded<T> simObjectEditModeEnded) where T : class, ISimObject
        {
            AssertUtilities.IsNotNull(e);

            ISimObject simObject = IdentifySimObjectForUpdate(e);

            if (simObject == null)
            {
                return;
            }

            RegisterEditorForErrorMessage(e);

            // All of these fields must be set before the callback runs, because UpdateSimObject
            // and its helpers read them rather than the event args.
            CellType = e.Cell.Field.DataType.Name;
            FieldName = ((FieldItem)e.Cell.Field).Name;
            NewValue = e.Editor.Value;
            OldObject = e.Cell.Value;
            IsTextCell = String.Equals(e.Cell.Field.EditorTypeResolved.Name, TextEditor, StringComparison.OrdinalIgnoreCase);

            simObjectEditModeEnded((T)simObject);
        }

        /// <summary>
        /// Register editor for error messages. This is done because error messages come back asynchronously from a server.
        /// </summary>
        /// <param name="e"></param>
        private void RegisterEditorForErrorMessage(EditModeEventArgs e)
        {
            // register the control so that the view can highlight it if needed
            BindingExpressionHelper.RegisterDependencyObject((Control)e.Editor);
            // hook up to error messages coming back from the server
            ServerFactory.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            // The removal just above keeps this instance subscribed at most once, however many
            // edits end; the handler detaches itself after the first message.
            ServerFactory.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
            LastClientId = e.Editor.Uid;
        }

        /// <summary>
        /// Returns the data item when it is itself a sim object. Otherwise it tries the known view
        /// model wrappers in the listed order and takes the first non-null wrapped object. It
        /// returns null when nothing matches.
        /// </summary>
        internal static ISimObject IdentifySimObjectForUpdate(EditModeEventArgs e)
        {
            ISimObject simObject = e.Cell.Record.DataItem as ISimObject;

            if (simObject == null)
            {
                Object dataItem = e.Cell.Record.DataItem;

                simObject = (dataItem as EditorBaseVariableViewModel)?.Variable ??
                            (dataItem as VariableViewModel)?.Variable ??
                            (dataItem as EditorBaseParameterViewModel)?.Parameter ??
                            (dataItem as EditorBaseConditionViewModel)?.ConditionDeclaration ??
                            (dataItem as ModelEditorModelViewModel)?.Model ??
                            (dataItem as ModelEditorEquationViewModel)?.Equation ??
                            (dataItem as ModelEditorExternalViewModel)?.ExternalDllInterface ??
                            (dataItem as ModelEditorConnectionViewModel)?.Connection ??
                            (dataItem as FluidEditorComponentViewModel)?.FluidComponent ??
                            (dataItem as ModelEditorIconViewModel)?.GraphicalObject ??
                            (dataItem as EditorBaseCustomMessageViewModel)?.CustomMessage ??
                            (dataItem as BlendConfigurationViewModel)?.Blend ??
                            (dataItem as BlendAssayViewModel)?.BlendAssay ??
                            (dataItem as EditorBaseGroupViewModel)?.Group as ISimObject;
            }
            return simObject;
        }

        public delegate void SimObjectDeleting<in T>(T simObject) where T : ISimObject;

        /// <summary>
        /// Suppresses the grid's own confirmation prompt and requests a delete per record. Records
        /// vetoed by CanDelete are skipped, and a record with no resolvable sim object is skipped
        /// as well.
        /// </summary>
        public void DeleteSimObjectRecord(RecordsDeletingEventArgs e, SimObjectDeleting<ISimObject> simObjectDeleting)
        {
            AssertUtilities.IsNotNull(e);

            e.DisplayPromptMessage = false;

            // A data item that is already a sim object is deleted without consulting CanDelete;
            // only wrapper view models go through CanDelete first.
            foreach (Record record in e.Records)
            {
                var dataRecord = record as DataRecord;
                AssertUtilities.IsNotNull(dataRecord);

                var simObject = dataRecord.DataItem as ISimObject;
                
                if (simObject == null)
                {
                    (bool canProceed, ISimObject simObjectFind) = CanDelete(e, dataRecord.DataItem);
                    if (!canProceed)
                    {
                        continue;
                    }

                    // An object returned by CanDelete takes precedence. Otherwise the wrappers are
                    // tried in order. This list includes curve, cut set and distillation view
                    // models that the edit path does not resolve.
                    simObject = simObjectFind ??
                                (dataRecord.DataItem as VariableViewModel)?.Variable ??
                                (dataRecord.DataItem as ModelEditorEquationViewModel)?.Equation ??
                                (dataRecord.DataItem as ModelEditorExternalViewModel)?.ExternalDllInterface ??
                                (dataRecord.DataItem as ModelEditorConnectionViewModel)?.Connection ??
                                (dataRecord.DataItem as EditorBaseParameterViewModel)?.Parameter ??
                                (dataRecord.DataItem as EditorBaseConditionViewModel)?.ConditionDeclaration ??
                                (dataRecord.DataItem as ModelEditorModelViewModel)?.Model ??
                                (dataRecord.DataItem as FluidEditorComponentViewModel)?.FluidComponent ??
                                (dataRecord.DataItem as CurveEditorVariableViewModel)?.CurveTypeVariable ??
                                (dataRecord.DataItem as CutSetTypeTemperatureViewModel)?.CutSetTypeTemperature ??
                                (dataRecord.DataItem as DistillationTemperatureViewModel)?.DistillationTemperature ??
                                (dataRecord.DataItem as DistillationGravityViewModel)?.DistillationGravity ??
                                (dataRecord.DataItem as DistillationMolecularWeightViewModel)?.DistillationMolecularWeight ??
                                (dataRecord.DataItem as CurveEditorCurveSetViewModel)?.CurveSet ??
                                (dataRecord.DataItem as EditorBaseCustomMessageViewModel)?.CustomMessage ??                                
                                (dataRecord.DataItem as BlendAssayViewModel)?.BlendAssay ??
                                (dataRecord.DataItem as EditorBaseGroupViewModel)?.Group as ISimObject;
                }

                if (simObject == null)
                {
                    continue;
                }

                simObjectDeleting(simObject);
            }
        }

        /// <summary>
        /// True only when the variable's attribute is exactly Derivative and the event is already
        /// cancelled, as VariableGridEventHelper does when a matching State variable exists.
        /// </summary>
        private static bool CanDeleteVariableVarTypeAttribute(Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs e, EditorBaseVariableViewModel modelEditorVariableViewModel)
        {
            return modelEditorVariableViewModel.Variable.VarTypeAttribute != null && e.Cancel && modelEditorVariableViewModel.Variable.VarTypeAttribute.Equals("Derivative", StringComparison.Ordinal);
        }

        /// <summary>
        /// Dispatches on the CellType captured by UpdateSimObjectRecord and ignores other types.
        /// Each update is started without being awaited, so this returns before the server call
        /// finishes.
        /// </summary>
        public void UpdateSimObject(ISimObject simObject)
        {
            switch (CellType)
            {
                case "Boolean":
                    _ = UpdateBooleanValue(simObject);
                    break;
                case "Double":
                    _ = UpdateSimObjectDouble(simObject);
                    break;
                case "String":
                    _ = UpdateStringValues(simObject);
                    break;
            }
        }

        private async Task UpdateBooleanValue(ISimObject simObject)
        {
            // Convert.ToBoolean reads a null old cell value as false, so setting such a cell to
            // false sends nothing. The new value is unboxed directly as a bool.
            if (Convert.ToBoolean(OldObject, CultureInfo.InvariantCulture) != (bool)NewValue)
            {
                await simObject.UpdateValueOnServer(FieldName, (bool)NewValue).ConfigureAwait(false);
            }
        }

        private async Task UpdateStringValues(ISimObject simObject)
        {
            // Cells using the text editor compare against the string captured at edit start; other
            // cells use the cell's current value.
            string stagedString = IsTextCell ? OldString : Convert.ToString(OldObject, CultureInfo.InvariantCulture);

            // Special case
            if (FieldName == "Name")
            {
                // Name edits go to the server under the Rename field, and the object's local name
                // is first set to the pre-edit string.
                FieldName = "Rename";
                simObject.Name = stagedString;
            }
            else if (FieldName == "SubmodelName")
            {
                ((IModel)simObject).SubmodelName = stagedString;
            }
            
            string newValue = Convert.ToString(NewValue, CultureInfo.InvariantCulture);

            // Nothing is sent when the new value is null, equals the prior string, or its field is
            // excluded by IsAllowed.
            if (NewValue != null && newValue != stagedString && IsAllowed())
            {
                await UpdateStringValueOnServer(simObject, newValue).ConfigureAwait(false);
            }
        }

        private async Task UpdateStringValueOnServer(ISimObject simObject, string value)
        {
            // Renames carry the editor Uid recorded in RegisterEditorForErrorMessage; without a
            // recorded Uid they are sent like any other field.
            if (IsTypeRename(FieldName, LastClientId))
            {
                await simObject.UpdateValueOnServer(FieldName, value, LastClientId)
                    .ConfigureAwait(false);
            }
            else
            {
                await simObject.UpdateValueOnServer(FieldName, value)
                    .ConfigureAwait(false);
            }
        }

        private static bool IsTypeRename(string name, string clientId)
        {
            return (name == "Rename" || name == "SubmodelName") && !string.IsNullOrEmpty(clientId);
        }

        /// <summary>
        /// Lists the fields whose string edits are never sent from this helper.
        /// </summary>
        private bool IsAllowed()
        {
            return FieldName != "ModelType"
                   && FieldName != "VarType"
                   && FieldName != "Description"
                   && FieldName != "Expression"
                   && FieldName != "ServerProcess"
                   && FieldName != "IsFavorite"
                   && FieldName != "ServerFluidFlow"
                   && FieldName != "ServerDynamics";
        }

        private async Task UpdateSimObjectDouble(ISimObject simObject)
        {
            // Variables take one of two paths. The Value field is converted with the variable's
            // internal and display units and sent as a unit-of-work message. Other fields are sent
            // only when they differ from OldValue.
            if (simObject is Variable variable)
            {
                if(FieldName == "Value")
                {
                    // Only update if not set by the user
                    if (!variable.IsSetByUser)
                    {
                        var convertedValue = simObject.UomConverter().Convert(variable.InternalUnit, variable.GuiDisplayUnits, variable.GuiVarType, (double)NewValue);
                        var msg = variable.GenerateUowForPropertyChange("Value", convertedValue, true);
                        await ServerFactory.ClientDataAccess.UpdateUnitOfWork(msg).ConfigureAwait(false);
                    }
                }
                else
                {
                    switch (FieldName)
                    {
                        case "DefaultValue":
                            FieldName = "DefaultValue";
                            break;
                        case "MaxValue":
                            FieldName = "MaxValue";
                            break;
                        case "MinValue":
                            FieldName = "MinValue";
                            break;
                        default:
                            break;
                    }

                    // OldValue comes from EditModeStarted; if that parse failed, it still holds an
                    // earlier edit's value.
                    if (OldValue != (double)NewValue)
                    {
                        await simObject.UpdateValueOnServer(FieldName, (double)NewValue)
                            .ConfigureAwait(false);
                    }
                }
            }
            else
            {
                // Objects that are not variables are always sent, with no comparison to the old
                // value.
                await simObject.UpdateValueOnServer(FieldName, (double)NewValue)
                    .ConfigureAwait(false);
            }
        }


        /// <summary>
        /// Requests that the SimObject is deleted from its collection
        /// </summary>
        /// <param name="simObject">The SimObject to delete</param>
        protected internal static void DeleteSimObject(ISimObject simObject)
        {
            simObject.RequestDeleteFromCollection();
        }

        public void SimObjectRecordsDeleted(object sender, RecordsDeletedEventArgs e)
        {
            SetActiveRecord(sender);
        }

        /// <summary>
        /// After rows are removed, reselects the grid's active record and focuses its presenter.
        /// Nothing happens when the sender is not a XamDataGrid or has no active record.
        /// </summary>
        private static void SetActiveRecord(object sender)
        {
            var dataPresenter = sender as XamDataGrid;
            if (dataPresenter?.ActiveRecord == null)
            {
                return;
            }
            dataPresenter.ActiveRecord.IsSelected = true;
            dataPresenter.ActiveRecord.DataPresenter.Focus();
        }

        /// <summary>
        /// Captures the pre-edit value that the end-of-edit update compares against: the converted
        /// text for String cells and the parsed number for Double cells. Boolean cells need nothing
        /// here because their old value is read from the cell at edit end.
        /// </summary>
        public void EditModeStarted(object sender, EditModeEventArgs e)
        {
            if (e != null)
            {
                CellType = e.Cell.Field.DataType.Name;
                if (CellType == "String")
                {
                    OldString = e.Cell.ConvertedValue as string;
                }
                else
                {
                    if (CellType == "Double")
                    {
                        // Both ToString and TryParse use the current culture here; a failed parse
                        // leaves OldValue untouched.
                        if (double.TryParse(e.Cell.ConvertedValue.ToString(), out var oldValue))
                        {
                            OldValue = oldValue;
                        }
                    }
                }
            }
        }

        public void EditModeEnded(object sender, EditModeEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Uses the generic ISimObject path, so every resolved object reaches UpdateSimObject.
            UpdateSimObjectRecord<ISimObject>(e, UpdateSimObject);
        }

        public void SimObjectRecordsDeleting(object sender, RecordsDeletingEventArgs e)
        {
            DeleteSimObjectRecord(e, DeleteSimObject);
        }

        public void ClipboardCopying(object sender, ClipboardCopyingEventArgs e)
        {
            Field tooltipField = (sender as DataPresenterBase).DefaultFieldLayout.Fields["ToolTip"];
            // The index is null when e is null, and the comparison below is then false, so nothing
            // is changed.
            int? tooltipIndex = e?.GetSourceFieldIndex(tooltipField);

            // Make sure the tooltip is not put on the clipboard
            if (tooltipIndex >= 0)
            {
                for (int index = 0, limit = e.RecordCount; index < limit; index++)
                {
                    CellValueHolder tooltip = e.Values[index, tooltipIndex.Value];

                    // Only raw tooltip values are blanked and marked as display text; cells that
                    // already hold display text are left as they are.
                    if (tooltip != null && !tooltip.IsDisplayText)
                    {
                        tooltip.Value = string.Empty;
                        tooltip.IsDisplayText = true;
                    }
                }
            }
        }

        /// <summary>
        /// One-shot handler that passes the key and message to
        /// BindingExpressionHelper.ValidateText, then detaches itself so later messages do not
        /// reach this instance.
        /// </summary>
        protected void DataAccessErrorMessageReceived(string key, string message)
        {
            BindingExpressionHelper.ValidateText(key, message, false);
            ServerFactory.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
        }

        /// <summary>
        /// Returns whether the record may be deleted, plus the wrapped variable when the item is an
        /// editor variable view model. Even on a veto the variable is returned. Other items give
        /// true and null, which leaves resolution to the caller's chain.
        /// </summary>
        protected virtual (bool canProceed, ISimObject simObjectFound) CanDelete(RecordsDeletingEventArgs e, object dataItem)
        {
            ISimObject simObject = null;

            var modelEditorVariableViewModel = dataItem as EditorBaseVariableViewModel;
            if (modelEditorVariableViewModel != null)
            {
                simObject = modelEditorVariableViewModel.Variable;
                if (CanDeleteVariableVarTypeAttribute(e, modelEditorVariableViewModel))
                    return (false, simObject);
            }

            return (true, simObject);
        }
    }
}
