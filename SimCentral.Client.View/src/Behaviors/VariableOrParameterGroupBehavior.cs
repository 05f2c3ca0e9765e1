/*
 * Groups a mini-inspector XamDataGrid by its ModelGroupSequenceId field while the model has
 * groups, and keeps the group headers current. It watches the model's group collection and its
 * elevated reference container. Additions insert the group-by sort field, while a reset or the
 * removal of the last group takes it away. Each record added to the grid gets a PropertyChanged
 * handler on its groupable item; the handler is cached per record in a static weak table, so later
 * unsubscribes find the same delegate. That handler refreshes header text, sort position, tooltip
 * and expansion, and group headers get their description and initial expansion when initialized.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.View.Converters;
using SimCentral.Client.View.MiniInspector;
using SimCentral.Client.ViewModel.MiniInspector;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.View.Behaviors
{
    public class VariableOrParameterGroupBehavior : Behavior<XamDataGrid>
    {
        /// <summary>
        /// Supplies the preferences whose IsMiniInspectorGroupDisabled flag turns grouping off.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// Holds records weakly, so an entry and its handler go away once the record is collected.
        /// GetValue returns the same delegate for a record every time, which is what lets -= remove
        /// a handler added earlier with +=.
        /// </summary>
        private static readonly ConditionalWeakTable<DataRecord, PropertyChangedEventHandler> recordHandlers = new ConditionalWeakTable<DataRecord, PropertyChangedEventHandler>();

        /// <summary>
        /// The parameterless form resolves the client data model from the shared service provider.
        /// </summary>
        public VariableOrParameterGroupBehavior() : this(Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<IClientDataModel>(Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance))
        {
        }

        public VariableOrParameterGroupBehavior(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            RegisterEvents();
        }

        protected override void OnDetaching()
        {
            UnRegisterEvents();
            base.OnDetaching();
        }

        private void RegisterEvents()
        {
            // Records.CollectionChanged is subscribed later, in AssociatedObjectInitialized, once
            // the grid has initialized.
            AssociatedObject.Initialized += AssociatedObjectInitialized;
            AssociatedObject.DataContextChanged += AssociatedObjectDataContextChanged;
            AssociatedObject.InitializeRecord += OnAssociatedObjectInitializeRecord;
        }

        /// <summary>
        /// Subscribes to record additions, removals and resets; UnRegisterEvents removes this
        /// subscription again.
        /// </summary>
        internal void AssociatedObjectInitialized(object sender, EventArgs e)
        {
            AssociatedObject.Records.CollectionChanged += RecordsCollectionChanged;
        }

        private void AssociatedObjectDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When the old context is a MiniInspectorViewModel, its model handlers are dropped
            // before the preference check, so they are detached even when grouping is disabled.
            if (e.OldValue is MiniInspectorViewModel oldViewModel)
            {
                RemoveModelGroupHandler(oldViewModel);
            }
            // A null context, missing preferences or the disable flag leave the grid without
            // model-group handlers.
            if (AssociatedObject.DataContext == null || 
                clientDataModel.Preferences == null ||
                clientDataModel.Preferences.IsMiniInspectorGroupDisabled)
            {
                return;
            }

            // Grouping is removed for each new context. It is added back only when the new model's
            // groups change, or when records arrive while the model has groups.
            RemoveGrouping();
            AddModelGroupHandler();
        }

        private void AddModelGroupHandler()
        {
            // Casts the context directly, so it must be a MiniInspectorViewModel here. The groups
            // and the elevated reference container both feed the same handler.
            var model = ((MiniInspectorViewModel)AssociatedObject.DataContext).Model;

            model.Groups.CollectionChanged += ModelGroupsCollectionChanged;
            model.GetElevatedReferenceContainer().CollectionChanged += ModelGroupsCollectionChanged;
        }

        /// <summary>
        /// Used on detach, when no old value is at hand; a null context has nothing to remove.
        /// </summary>
        private void RemoveModelGroupHandler()
        {
            if (AssociatedObject.DataContext == null)
            {
                return;
            }
            RemoveModelGroupHandler((MiniInspectorViewModel)AssociatedObject.DataContext);
        }

        private void RemoveModelGroupHandler(MiniInspectorViewModel viewModel)
        {
            var model = viewModel.Model;

            model.Groups.CollectionChanged -= ModelGroupsCollectionChanged;
            model.GetElevatedReferenceContainer().CollectionChanged -= ModelGroupsCollectionChanged;
        }
        
        private void ModelGroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Example: adding a group inserts the group-by field. Removing one of two groups keeps
            // it, because DoesModelHaveAnyGroup still returns true. Removing the last group, or a
            // reset, drops the field. Replace and Move are ignored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    EnsureGrouping();
                    break;
                case NotifyCollectionChangedAction.Remove when !DoesModelHaveAnyGroup():
                case NotifyCollectionChangedAction.Reset:
                    RemoveGrouping();
                    break;
                default:
                    break;
            }
        }
        
        public void RecordsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Unlike the data-context handler, null preferences do not stop processing here; only
            // an explicit disable does.
            if (clientDataModel.Preferences != null && clientDataModel.Preferences.IsMiniInspectorGroupDisabled)
            {
                return;
            }
            if (sender != null && e != null)
            {
                switch (e.Action)
                {
                    // Subscribe to added records
                    case NotifyCollectionChangedAction.Add:
                        // Every added data record has its sort position refreshed. The handler is
                        // attached only when the item derives from
                        // GroupableVariableAndParameterBase.
                        var addedRecords = e.NewItems.OfType<DataRecord>();
                        foreach (var record in addedRecords)
                        {
                            record.RefreshSortPosition();
                            var notifyPropertyChanged = record.DataItem as INotifyPropertyChanged;
                            // only groupable changes affects group
                            if (notifyPropertyChanged is GroupableVariableAndParameterBase)
                            {
                                notifyPropertyChanged.PropertyChanged += VarParamViewModelOnPropertyChanged(record);
                            }
                        }
                        break;
                    // Unsubscribe to removed records
                    case NotifyCollectionChangedAction.Remove:
                        var removedRecords = e.OldItems.OfType<DataRecord>();
                        foreach (var dataRecord in removedRecords)
                        {
                            var notifyPropertyChanged = dataRecord.DataItem as INotifyPropertyChanged;
                            // let the handler decide which events to deal with
                            if (notifyPropertyChanged is GroupableVariableAndParameterBase)
                            {
                                // The handler is cached per record, so this unsubscribe removes
                                // the one added for the same record.
                                notifyPropertyChanged.PropertyChanged -= VarParamViewModelOnPropertyChanged(dataRecord);
                            }
                        }
                        break;
                    // Resubscribe event handler
                    case NotifyCollectionChangedAction.Reset:
                        // Reset carries no item lists, so the sender is read as the record list.
                        // If the sender is not an IList<DataRecord>, no handlers are reattached.
                        var dataRecords = sender as IList<DataRecord>;
                        if (dataRecords != null)
                        {
                            ResetVarParamPropertyChangeHandler(dataRecords);
                        }
                        break;
                }
            }
            // Runs whether or not the switch did anything, so grouping is restored whenever the
            // model still has groups.
            if (DoesModelHaveAnyGroup())
            {
                EnsureGrouping();
            }
        }
        
        /// <summary>
        /// Removing before adding leaves at most one subscription per record: the cached delegate
        /// is dropped if present, then added again.
        /// </summary>
        private static void ResetVarParamPropertyChangeHandler(IEnumerable<DataRecord> dataRecords)
        {
            foreach (var dataRecord in dataRecords)
            {
                var notifyPropertyChanged = dataRecord.DataItem as INotifyPropertyChanged;
                // always relies on the handler, whether or not event is subscribed
                if (notifyPropertyChanged is GroupableVariableAndParameterBase)
                {
                    // Unsubscribe event on the current instance - if any
                    notifyPropertyChanged.PropertyChanged -= VarParamViewModelOnPropertyChanged(dataRecord);
                    // Possibly re-subscribe, then reset the handler
                    notifyPropertyChanged.PropertyChanged += VarParamViewModelOnPropertyChanged(dataRecord);
                }
            }
        }
        
        
        // Lets GC collect out-of-scope instances.
        private static PropertyChangedEventHandler VarParamViewModelOnPropertyChanged(DataRecord @record)
        {
            // The key argument is ignored and the lambda uses the captured record. It returns
            // early when the record is deleted, has no top-level group, or sits under a group that
            // is not grouped by ModelGroupSequenceId.
            return recordHandlers.GetValue(@record, key => (_, arg) =>
            {
                if ((@record?.IsDeleted ?? false) ||
                    @record?.TopLevelGroup == null ||
                    !IsRecordGroupedByModelGroupSequenceId(@record.TopLevelGroup))
                {
                    return;
                }

                switch (arg.PropertyName)
                {
                    case "GroupIsExpandedByDefault":
                        // Group expansion follows the item's default only while the record's
                        // parent is collapsed and the record is not active; otherwise the current
                        // expansion is kept.
                        if (!@record.ParentRecord.IsExpanded && !@record.IsActive)
                        {
                            // update groups IsExpanded only when variable is collapsed
                            RefreshTopGroupIsExpanded(@record);
                        }

                        break;
                    // A changed group name or sequence id re-sorts the record and renames its
                    // top-level group header.
                    case "Group":
                    case "ModelGroupSequenceId":
                        RefreshGroupNameAndSortPosition(@record);
                        break;
                    // Only the tooltip of the header's presenter changes, and a header with no
                    // presenter is skipped.
                    case "ModelGroupDescription":
                        var groupable = (IGroupable)@record.DataItem;
                        var recordPresenter = RecordPresenter.FromRecord(@record.TopLevelGroup);
                        if (recordPresenter != null)
                        {
                            recordPresenter.ToolTip = GroupItemToTooltipConverter.GetVarParamGroupTooltip(groupable);
                        }
                        break;
                }
            });
        }

        /// <summary>
        /// Reads the resolved TopModel rather than Model; any group or elevated reference counts.
        /// Returns false when there is no data context.
        /// </summary>
        private bool DoesModelHaveAnyGroup()
        {
            if (AssociatedObject.DataContext != null)
            {
                var model = (AssociatedObject.DataContext as MiniInspectorViewModel).TopModel.Resolve();
                return model.Groups.Count > 0 || model.GetElevatedReferenceContainer().Count > 0;
            }

            return false;
        }
        
        private static void RefreshGroupNameAndSortPosition(DataRecord @record)
        {
            // Non-groupable items are left unchanged.
            if (@record.DataItem is IGroupable)
            {
                @record.RefreshSortPosition();
                @record.TopLevelGroup.Description = GetCellValue(@record.TopLevelGroup, @record);
            }
        }

        private void EnsureGrouping()
        {
            // The Any check keeps repeated calls from adding a second copy. The field is inserted
            // at index 0, so it becomes the outermost sort and group-by level. Only the first
            // field layout is touched.
            if (AssociatedObject.FieldLayouts[0].SortedFields.Any(field => field.FieldName.Equals("ModelGroupSequenceId")))
            {
                return;
            }
            var newSortField = new FieldSortDescription { FieldName = "ModelGroupSequenceId", IsGroupBy = true };
            AssociatedObject.FieldLayouts[0].SortedFields.Insert(0, newSortField);
        }

        private void RemoveGrouping()
        {
            // remove the grouping
            var groupField = AssociatedObject.FieldLayouts[0].SortedFields.FirstOrDefault(sortedField => sortedField.FieldName.Equals("ModelGroupSequenceId"));
            if (groupField != null)
            {
                AssociatedObject.FieldLayouts[0].SortedFields.Remove(groupField);
            }
        }

        private void UnRegisterEvents()
        {
            AssociatedObject.Records.CollectionChanged -= RecordsCollectionChanged;
            AssociatedObject.InitializeRecord -= OnAssociatedObjectInitializeRecord;
            AssociatedObject.DataContextChanged -= AssociatedObjectDataContextChanged;
            // Also detaches the current context's model-group handlers, which were added from the
            // data-context handler rather than from RegisterEvents.
            RemoveModelGroupHandler();
            AssociatedObject.Initialized -= AssociatedObjectInitialized;
        }

        /// <summary>
        /// The first child is read only to check that the items are groupable; the expansion comes
        /// from IsGroupExpanded over all children. The group needs at least one child here.
        /// </summary>
        private static void RefreshTopGroupIsExpanded(DataRecord updateDataRecord)
        {
            var groupByRecord = updateDataRecord.TopLevelGroup;
            if (IsRecordGroupedByModelGroupSequenceId(groupByRecord))
            {
                // get the first record to determine GroupByValue
                var dataRecord = (DataRecord)groupByRecord.ChildRecords[0];
                if (dataRecord.DataItem is IGroupable)
                {
                    groupByRecord.IsExpanded = IsGroupExpanded(dataRecord.TopLevelGroup);
                }
            }
        }

        private static void OnAssociatedObjectInitializeRecord(object sender, InitializeRecordEventArgs e)
        {
            // Only group-by header records are handled here.
            if (e.Record.RecordType != RecordType.GroupByField)
            {
                return;
            }

            var groupByRecord = (GroupByRecord)e.Record;
            if (IsRecordGroupedByModelGroupSequenceId(groupByRecord))
            {
                // get the first record to determine GroupByValue
                var dataRecord = (DataRecord)groupByRecord.ChildRecords[0];
                // group by could only be selected for Variable & Parameter
                if (dataRecord.DataItem is IGroupable)
                {
                    // Sets the header text, then the initial expansion from the children's
                    // defaults.
                    groupByRecord.Description = GetCellValue(groupByRecord, dataRecord);
                    groupByRecord.IsExpanded = IsGroupExpanded(groupByRecord);
                }
            }
        }
        
        /// <summary>
        /// Returns true as soon as any groupable child has GroupIsExpandedByDefault set. Example:
        /// defaults false, true, false give true, and a group with no such child gives false.
        /// </summary>
        private static bool IsGroupExpanded(GroupByRecord groupByRecord)
        {
            // Group could be either collapsed or expanded or mixed. If mixed, its expanded.
            var groupIsExpanded = false;
            foreach (var record in groupByRecord.ChildRecords)
            {
                var childRecord = (DataRecord)record;
                if (childRecord.DataItem is IGroupable groupable && groupable.GroupIsExpandedByDefault)
                {
                    groupIsExpanded = groupable.GroupIsExpandedByDefault;
                    break;
                }
            }
            return groupIsExpanded;
        }
        
        private static bool IsRecordGroupedByModelGroupSequenceId(GroupByRecord groupByRecord)
        {
            // Accepts null and returns false for it, and for headers grouped by any other field.
            return groupByRecord != null && groupByRecord.GroupByField.Name.Equals("ModelGroupSequenceId");
        }

        private static string GetCellValue(GroupByRecord groupByRecord, DataRecord record)
        {
            // A cell value of int.MaxValue shows the NoGroup resource text; any other value shows
            // the item's Group string. Example: sequence id int.MaxValue gives NoGroup, while
            // sequence id 3 gives the item's group name.
            var cellValue = record.GetCellValue(groupByRecord.GroupByField);
            return int.MaxValue.Equals(cellValue) ? MiniInspectorResources.NoGroup : ((IGroupable)record.DataItem).Group;
        }
    }
}
