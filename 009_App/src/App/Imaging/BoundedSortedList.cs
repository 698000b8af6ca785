/*
 * Keeps items ordered by a caller-supplied compare function and never grows past maxCount.
 */
using System;

namespace App.Imaging;

public class BoundedSortedList<T> : ExtendedList<T>
{
	private Func<T, T, AngleOrder> compare;

	private int maxCount;

	public BoundedSortedList(Func<T, T, AngleOrder> compare, int maxCount = int.MaxValue)
	{
		this.compare = compare;
		this.maxCount = maxCount;
	}

	public T InsertSorted(T item)
	{
		int count = base.Count;
		if (count == 0)
		{
			Append(item);
			return item;
		}
		for (int i = 0; i < count; i++)
		{
			// The new item goes before the first element for which compare does not return
			// AngleOrder.tp. For example, with maxCount 3 and three items, an insert at index 1
			// makes four items, and RemoveAt(3) then drops the former last one.
			if (compare(this[i], item) != AngleOrder.tp)
			{
				base.Insert(i, item);
				if (count == maxCount)
				{
					RemoveAt(count);
				}
				return item;
			}
		}
		if (count < maxCount)
		{
			T val = Append(item);
		}
		return item;
	}
}
