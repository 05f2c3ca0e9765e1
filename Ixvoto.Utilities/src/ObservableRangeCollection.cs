/*
 * Adds bulk add, remove, replace and insert operations to an observable collection. Each one edits
 * the underlying item list directly, so no notification is raised per item, and then calls
 * RaiseReset once. Each bulk method checks reentrancy before editing, and most copy their input
 * with ToList first, so this collection can be passed as its own source.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// An observable collection that adds, removes or replaces many items with one Reset
    /// notification instead of one per item.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        public void AddRange(IEnumerable<T> collection)
        {
            this.CheckReentrancy();
            var added = false;
            // The copy lets this collection be its own source; the flag keeps an empty input from
            // raising Reset.
            foreach (var item in collection.ToList())
            {
                this.Items.Add(item);
                added = true;
            }

            if (added)
            {
                this.RaiseReset();
            }
        }

        public void RemoveRange(IEnumerable<T> collection)
        {
            this.CheckReentrancy();
            var removed = false;
            foreach (var item in collection.ToList())
            {
                // Remove returns false for an item that is not present, so Reset is raised only if
                // at least one item went.
                removed |= this.Items.Remove(item);
            }

            if (removed)
            {
                this.RaiseReset();
            }
        }

        /// <summary>Clears the collection and adds the given items.</summary>
        public void ReplaceRange(IEnumerable<T> collection)
        {
            this.CheckReentrancy();
            // The copy is taken before clearing; if the source were this collection, clearing
            // first would leave nothing to add.
            var items = collection.ToList();
            this.Items.Clear();
            foreach (var item in items)
            {
                this.Items.Add(item);
            }

            this.RaiseReset();
        }

        private void RaiseReset()
        {
            // Count and the indexer may both have changed, and Reset tells bound views to reload
            // everything.
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.Count)));
            this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void InsertRange(IEnumerable<T> collection, int index)
        {
            this.CheckReentrancy();
            foreach (var item in collection.ToList())
            {
                // The index advances so the items keep their source order: inserting a and b at 2
                // puts a at 2 and b at 3.
                this.Items.Insert(index++, item);
            }

            this.RaiseReset();
        }

        public void RemoveRange(int index, int count)
        {
            this.CheckReentrancy();
            for (var i = 0; i < count; i++)
            {
                // The same index is removed repeatedly as the following items shift down: index 1
                // with count 2 removes the old items 1 and 2.
                this.Items.RemoveAt(index);
            }

            this.RaiseReset();
        }

        /// <summary>
        /// Removes the items, told to listeners as one Reset or, with Remove, one removal each.
        /// </summary>
        public void RemoveRange(IEnumerable<T> collection, NotifyCollectionChangedAction notificationMode)
        {
            // Any mode other than Remove falls back to removal with a single Reset.
            if (notificationMode != NotifyCollectionChangedAction.Remove)
            {
                this.RemoveRange(collection);
                return;
            }

            foreach (var item in collection.ToList())
            {
                // The inherited Remove raises its own removal notification for each item it finds.
                this.Remove(item);
            }
        }
    }
}
