/*
 * Keeps a XamDataGrid's sorting current when a property of a row's data item changes. Once the
 * grid raises Initialized, the behavior follows its Records collection. Added data records get a
 * PropertyChanged handler on their DataItem, removed records lose it, and a reset re-subscribes
 * every record. The handler calls RefreshSortPosition when the changed property is RecordProperty,
 * or when the property name is null or empty. Each record's handler is cached, so the same
 * delegate instance is used when adding and removing it.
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

    using Ixvoto.Utilities;

    using Microsoft.Xaml.Behaviors;

    using SimCentral.Client.ViewModel.Base;

    /// <summary>
    ///   This class is used to resort the Records during runtime when the <see cref="VariableViewModel" />/
    ///   <see cref="ParameterViewModel" /> BP Variable's Group or Element.Model Property is changes.
    /// </summary>
    public class RefreshSortPositionOnRecordChangedBehavior : Behavior<XamDataGrid>
    {
        /// <summary>
        /// A per-instance table that holds the record keys weakly, so an entry lives only as long
        /// as its record and the table never keeps a record alive.
        /// </summary>
        private readonly ConditionalWeakTable<Record, PropertyChangedEventHandler> recordHandlers =
            new ConditionalWeakTable<Record, PropertyChangedEventHandler>();

        // e.g.: Record.DataItem.Group
        public object RecordProperty { get; set; }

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
            AssociatedObject.Initialized += AssociatedObjectInitialized;
        }

        private void AssociatedObjectInitialized(object sender, EventArgs e)
        {
            // The Records subscription is made only when Initialized fires after the behavior is
            // attached.
            AssociatedObject.Records.CollectionChanged += RecordsCollectionChanged;
        }

        private void UnRegisterEvents()
        {
            // Detaching unhooks only the collection and Initialized events; handlers already added
            // to data items stay attached.
            AssociatedObject.Records.CollectionChanged -= RecordsCollectionChanged;
            AssociatedObject.Initialized -= AssociatedObjectInitialized;
        }

        private void RecordsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    // OfType drops records that are not DataRecords, so those are never
                    // subscribed.
                    var newItems = e.NewItems.OfType<DataRecord>();
                    AddHandler(newItems);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    var oldItems = e.OldItems.OfType<DataRecord>();
                    RemoveHandler(oldItems);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // A Reset event carries no item list, so the sender itself is used as the full
                    // list, and nothing is done unless it is an IList<DataRecord>.
                    if (sender is IList<DataRecord> allItems)
                    {
                        ResetHandler(allItems);
                    }

                    break;
            }
        }

        private void ResetHandler(IEnumerable<DataRecord> dataRecords)
        {
            foreach (DataRecord dataRecord in dataRecords)
            {
                if (dataRecord.DataItem is INotifyPropertyChanged propertyChangedRaiser)
                {
                    // Removing before adding means a record that is already subscribed ends up
                    // with exactly one handler, because the table returns the same delegate both
                    // times.
                    propertyChangedRaiser.PropertyChanged -= ModelOnPropertyChanged(dataRecord);
                    propertyChangedRaiser.PropertyChanged += ModelOnPropertyChanged(dataRecord);
                }
            }
        }

        private void RemoveHandler(IEnumerable<DataRecord> dataRecords)
        {
            foreach (DataRecord dataRecord in dataRecords)
            {
                if (dataRecord.DataItem is INotifyPropertyChanged propertyChangedRaiser)
                {
                    propertyChangedRaiser.PropertyChanged -= ModelOnPropertyChanged(dataRecord);
                }
            }
        }

        private void AddHandler(IEnumerable<DataRecord> dataRecords)
        {
            foreach (DataRecord dataRecord in dataRecords)
            {
                if (dataRecord.DataItem is INotifyPropertyChanged propertyChangedRaiser)
                {
                    propertyChangedRaiser.PropertyChanged += ModelOnPropertyChanged(dataRecord);
                }
            }
        }

        [SuppressMessage("ReSharper", "RedundantDelegateCreation")]
        private PropertyChangedEventHandler ModelOnPropertyChanged(Record record)
        {
            // The factory runs only on the first request for a record, and every later call
            // returns that same delegate, which lets -= find and remove it. The closure reads
            // RecordProperty when the event fires, not when the handler is created.
            return recordHandlers.GetValue(record, key => (_, arg) =>
            {
                // string.Equals(object) matches only a string with the exact same text; for
                // example, RecordProperty "Group" matches "Group" but not "group", and a
                // non-string RecordProperty never matches.
                if (string.IsNullOrEmpty(arg.PropertyName) || arg.PropertyName.Equals(RecordProperty))
                {
                    record.RefreshSortPosition();
                }
            });
        }
    }
}
