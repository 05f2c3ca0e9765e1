/*
 * Gives the debugger a view of a priority queue's items as an array. Built from the queue itself,
 * it sorts by the queue's comparer. Built from the unordered items collection, _sort stays false
 * and enumeration order is kept.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace RtsTaskCommon.Collections
{
	internal sealed class PriorityQueueDebugView<TElement, TPriority>
	{
		private readonly PriorityQueue<TElement, TPriority> _queue;
		private readonly bool _sort;

		public PriorityQueueDebugView(PriorityQueue<TElement, TPriority> queue)
		{
			_queue = queue ?? throw new ArgumentNullException(nameof(queue));
			_sort = true;
		}

		public PriorityQueueDebugView(PriorityQueue<TElement, TPriority>.UnorderedItemsCollection collection)
		{
			if (collection is null || collection._queue is not PriorityQueue<TElement, TPriority> queue)
			{
				throw new ArgumentNullException(nameof(collection));
			}

			_queue = queue;
		}

		// This allows the debugger to present items in priority order
		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public (TElement, TPriority)[] Items
		{
			get
			{
				var items = new List<(TElement Element, TPriority Priority)>(_queue.UnorderedItems);

				if (_sort)
				{
					// List.Sort is not stable, so items with equal priorities may appear in any
					// order.
					items.Sort((i1, i2) => _queue.Comparer.Compare(i1.Priority, i2.Priority));
				}

				return items.ToArray();
			}
		}
	}
}
