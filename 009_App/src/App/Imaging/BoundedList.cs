/*
 * Extends ExtendedList with a capacity. AddAndTrim appends an item, and if the count then exceeds
 * the capacity it removes the oldest item at index 0. The second overload also reports what it
 * removed.
 */
namespace App.Imaging;

public class BoundedList<T> : ExtendedList<T>
{
	private int capacity;

	public int Capacity => capacity;

	public BoundedList(int capacity = int.MaxValue)
	{
		this.capacity = capacity;
	}

	public T AddAndTrim(T item)
	{
		T val = Append(item);
		if (base.Count > capacity)
		{
			RemoveAt(0);
		}
		return item;
	}

	public T AddAndTrim(T item, out bool removed, out T removedItem)
	{
		Append(item);
		if (base.Count > capacity)
		{
			removed = true;
			removedItem = base[0];
			RemoveAt(0);
		}
		else
		{
			removed = false;
			removedItem = default(T);
		}
		return item;
	}
}
