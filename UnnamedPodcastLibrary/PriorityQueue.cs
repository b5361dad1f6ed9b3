/*
 * Holds elements in first-in-first-out queues kept in a sorted dictionary keyed by priority, so
 * Dequeue takes the oldest element from the lowest-sorting priority that still has one.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnnamedPodcastLibrary
{
	internal class PriorityQueue<TElement, TPriority>
	{
		private readonly SortedDictionary<TPriority, Queue<TElement>> _container = new SortedDictionary<TPriority, Queue<TElement>>();

		public TElement Dequeue()
		{
			foreach (var queue in _container.Values)
			{
				if (queue.Count > 0)
				{
					return queue.Dequeue();
				}
			}
			// An empty queue returns default instead of throwing.
			return default(TElement);
		}

		public int Count
		{
			get
			{
				return _container.Values.Sum(queue => queue.Count);
			}
		}

		public void Enqueue(TElement element, TPriority priority)
		{
			Queue<TElement> queue;
			if (!_container.TryGetValue(priority, out queue))
			{
				_container.Add(priority, new Queue<TElement>());
				queue = _container[priority];
			}
			// Duplicates are checked only within the same priority.
			if (!queue.Contains(element))
				queue.Enqueue(element);
		}
	}
}
