/*
 * Wraps an ExtendedList of TItem and exposes it as an indexed sequence of the base type T. Clear,
 * Add and Insert call sj afterwards only when notify is true. The Items setter replaces the whole
 * list without calling sj.
 */
using System.Collections;
using System.Collections.Generic;

namespace App.Imaging;

public class CollectionWrapper<T, TItem> : UpdateNotifier, IBufferedSequence<T>, IItemList<T>, IEnumerable<T>, IEnumerable, IUpdatable where TItem : T
{
	private ExtendedList<TItem> items;

	public T First5 => items.First3;

	public T Last4 => items.Last2;

	public int Count => items.Count;

	public ExtendedList<TItem> Items
	{
		get
		{
			return items;
		}
		set
		{
			items = value;
		}
	}

	public T this[int index] => items[index];

	/// <summary>
	/// A null argument produces a fresh empty list, so items is non-null after construction.
	/// </summary>
	public CollectionWrapper(ExtendedList<TItem> items = null)
	{
		if (items == null)
		{
			this.items = new ExtendedList<TItem>();
		}
		else
		{
			this.items = items;
		}
	}

	public void Clear(bool notify = false)
	{
		items.Clear();
		if (notify)
		{
			sj();
		}
	}

	public TItem Add(TItem item)
	{
		return Add(item, false);
	}

	public TItem Add(TItem item, bool notify)
	{
		TItem val = items.Append(item);
		if (notify)
		{
			sj();
		}
		return item;
	}

	public TItem Insert(int index, TItem item, bool notify = false)
	{
		items.Insert(index, item);
		if (notify)
		{
			sj();
		}
		return item;
	}

	public IEnumerator<T> GetEnumerator()
	{
		foreach (TItem item in items)
		{
			yield return item;
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
