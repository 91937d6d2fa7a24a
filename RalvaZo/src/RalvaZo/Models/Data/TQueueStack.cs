using System.Collections.Generic;

namespace RalvaZo.Models.Data
{
	/// <summary>
	/// A thread-safe queue that can also take back its newest item, like a stack.
	/// </summary>
	public class TQueueStack<T>
	{
		private readonly LinkedList<T> rItems = new LinkedList<T>();

		public void Enqueue(T item)
		{
			lock (rItems) rItems.AddLast(item);
		}

		public bool TryDequeue(out T item)
		{
			lock (rItems)
			{
				item = default;
				if (rItems.Count < 1) return false;
				item = rItems.First.Value;
				rItems.RemoveFirst();
				return true;
			}
		}

		/// <summary>
		/// Removes and returns the newest item, or default when empty.
		/// </summary>
		public T Pop()
		{
			lock (rItems)
			{
				if (rItems.Count < 1) return default;
				var item = rItems.Last.Value;
				rItems.RemoveLast();
				return item;
			}
		}
	}
}
