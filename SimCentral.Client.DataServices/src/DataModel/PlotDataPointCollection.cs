/*
 * PlotDataPointCollection wraps a private List behind a read-only interface. After each change it
 * raises Count, "Item[]" and CollectionChanged so that bound views refresh. Points can be appended
 * or prepended. Clearing and removal from the front are reported as Reset, so listeners re-read
 * the whole list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Ixvoto.Utilities.NotificationObjects;

namespace SimCentral.Client.DataServices.DataModel
{
	public class PlotDataPointCollection : NotificationObject, IReadOnlyList<PlotDataPoint>, INotifyCollectionChanged
	{
		private readonly List<PlotDataPoint> collection;

		public PlotDataPointCollection()
		{
			collection = new List<PlotDataPoint>();
		}

		public IEnumerator<PlotDataPoint> GetEnumerator()
		{
			return collection.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)collection).GetEnumerator();
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public int Count => collection.Count;

		public PlotDataPoint this[int index] => collection[index];

		public void Add(PlotDataPoint plotDataPoint)
		{
			collection.Add(plotDataPoint);
			OnPropertyChanged(nameof(Count));
			// "Item[]" is the property name that bindings listen to for changes reached through
			// the indexer.
			OnPropertyChanged("Item[]");
			// Count - 1 after the add is the position of the new point.
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, plotDataPoint, collection.Count - 1));
		}

		public void AddRange(IList<PlotDataPoint> plotDataPoints)
		{
			// The count is captured before AddRange so the event reports where the appended block
			// starts. For example, 5 existing points plus 3 added gives a starting index of 5.
			var index = collection.Count;
			collection.AddRange(plotDataPoints);
			OnPropertyChanged(nameof(Count));
			OnPropertyChanged("Item[]");
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, (IList) plotDataPoints, index));
		}

		public void InsertRange(IList<PlotDataPoint> plotDataPoints)
		{
			// Inserting at 0 places the new points ahead of all existing ones, and the event
			// reports index 0.
			collection.InsertRange(0, plotDataPoints);
			OnPropertyChanged(nameof(Count));
			OnPropertyChanged("Item[]");
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, (IList)plotDataPoints, 0));
		}

		public void Clear()
		{
			collection.Clear();
			OnPropertyChanged(nameof(Count));
			OnPropertyChanged("Item[]");
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public void RemoveFirstItems(int count)
		{
			// RemoveRange throws if count is negative or larger than Count, before any
			// notification is raised.
			collection.RemoveRange(0, count);
			OnPropertyChanged(nameof(Count));
			OnPropertyChanged("Item[]");
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}
	}
}
