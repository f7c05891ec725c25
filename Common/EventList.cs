/*
 * A Collection<T> whose inserts and removals, including Add, Remove and Clear, each call a
 * callback with the item after the list has changed.
 */
using System;
using System.Collections.ObjectModel;

namespace DraveLin.Common
{
	/// <summary>
	/// A list that calls back on every item added or removed.
	/// </summary>
	internal class EventList<T> : Collection<T>
	{
		private readonly Action<T> _added;
		private readonly Action<T> _removed;

		public EventList(Action<T> added, Action<T> removed)
		{
			_added = added;
			_removed = removed;
		}

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			_added(item);
		}

		protected override void RemoveItem(int index)
		{
			T item = this[index];
			base.RemoveItem(index);
			_removed(item);
		}

		protected override void ClearItems()
		{
			// Removes one item at a time from the end so that _removed is called for every item.
			while (Count > 0)
				RemoveItem(Count - 1);
		}
	}
}
