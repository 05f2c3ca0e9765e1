/*
 * Keeps a XamDataGrid's grouped variable and parameter rows in their correct sorted place. Once
 * the grid raises Initialized, the behavior follows its Records collection. Each added DataRecord
 * is re-sorted at once, and when its DataItem is a GroupableVariableAndParameterBase, it gets a
 * PropertyChanged handler that re-sorts the record when Group changes. Removed records lose their
 * handler, and a reset re-subscribes every record. The handler cache is static, so it is shared by
 * every instance of this behavior.
 */
namespace SimCentral.Client.View.Behaviors
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using Infragistics.Windows.DataPresenter;

    using Microsoft.Xaml.Behaviors;

    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.ViewModel.Base;

    /// <summary>
    /// This class is used to group <see cref="VariableViewModel" />/<see cref="ParameterViewModel" /> by Group during runtime.
    /// </summary>
    public class SpecificationSetGroupBehavior : Behavior<XamDataGrid>
    {
        /// <summary>
        /// The table is static, so a record gets the same delegate no matter which behavior
        /// instance asks for it, and its keys are held weakly.
        /// </summary>
        private static readonly ConditionalWeakTable<DataRecord, PropertyChangedEventHandler> RecordHandlers =
            new ConditionalWeakTable<DataRecord, PropertyChangedEventHandler>();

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
            AssociatedObject.Initialized += this.AssociatedObjectInitialized;
        }

        internal void AssociatedObjectInitialized(object sender, EventArgs e)
        {
            AssociatedObject.Records.CollectionChanged += this.RecordsCollectionChanged;
        }

        /// <summary>
        /// This method is public and can be called directly; a null sender or null event args are
        /// ignored.
        /// </summary>
        public void RecordsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (sender != null && e != null)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                    {
                        var newItems = e.NewItems.OfType<DataRecord>();
                        foreach (var dataRecord in newItems)
                        {
                            // Every added DataRecord is re-sorted at once, but only groupable
                            // items also get a change handler.
                            dataRecord.RefreshSortPosition();
                            if (dataRecord.DataItem is INotifyPropertyChanged propertyChangedRaiser
                                    && propertyChangedRaiser is GroupableVariableAndParameterBase)
                            {
                                propertyChangedRaiser.PropertyChanged += VarParamViewModelOnPropertyChanged(dataRecord);
                            }
                        }
                    }
                        break;

                    case NotifyCollectionChangedAction.Remove:

                        var oldItems = e.OldItems.OfType<DataRecord>();
                        foreach (var dataRecord in oldItems)
                        {
                            if (dataRecord.DataItem is INotifyPropertyChanged propertyChangedRaiser
                                    && propertyChangedRaiser is GroupableVariableAndParameterBase)
                            {
                                propertyChangedRaiser.PropertyChanged -= VarParamViewModelOnPropertyChanged(dataRecord);
                            }
                        }

                        break;

                    case NotifyCollectionChangedAction.Reset:

                        if (sender is IList<DataRecord> dataRecords)
                        {
                            ResetVarParamPropertyChangeHandler(dataRecords);
                        }

                        break;
                }
            }
        }

        [SuppressMessage("ReSharper", "RedundantDelegateCreation")]
        private static PropertyChangedEventHandler VarParamViewModelOnPropertyChanged(DataRecord record)
        {
            return RecordHandlers.GetValue(record, key => (_, arg) =>
            {
                // Only a change to Group triggers a re-sort; unlike the other sort behavior, a
                // null or empty property name does nothing.
                switch (arg.PropertyName)
                {
                    case "Group":
                        RefreshGroupNameAndSortPosition(record);
                        break;
                }
            });
        }

        private static void ResetVarParamPropertyChangeHandler(IEnumerable<DataRecord> dataRecords)
        {
            foreach (DataRecord dataRecord in dataRecords)
            {
                if (dataRecord.DataItem is INotifyPropertyChanged propertyChangedRaiser
                        && propertyChangedRaiser is GroupableVariableAndParameterBase)
                {
                    // Removing before adding keeps exactly one handler per record, because the
                    // cached delegate is the same instance both times.
                    propertyChangedRaiser.PropertyChanged -= VarParamViewModelOnPropertyChanged(dataRecord);
                    propertyChangedRaiser.PropertyChanged += VarParamViewModelOnPropertyChanged(dataRecord);
                }
            }
        }

        private static void RefreshGroupNameAndSortPosition(DataRecord record)
        {
            // The re-sort happens only when the DataItem also implements IGroupable at the time
            // the event fires.
            if (record.DataItem is IGroupable)
            {
                record.RefreshSortPosition();
            }
        }

        private void UnRegisterEvents()
        {
            // Detaching leaves any handlers already added to data items in place.
            AssociatedObject.Records.CollectionChanged -= this.RecordsCollectionChanged;
            AssociatedObject.Initialized -= this.AssociatedObjectInitialized;
        }
    }
}
