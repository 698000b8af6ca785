/*
 * Presents an array as an indexed, countable sequence with no mutators. The constructor keeps the
 * caller's array reference, so later changes the caller makes to that array show through. First4
 * and Last3 throw when the array is empty.
 */
using System.Collections;
using System.Collections.Generic;

namespace App.Imaging;

public class ReadOnlyArray<T> : IItemList<T>, IEnumerable<T>, IEnumerable
{
	private T[] items;

	public T this[int index] => items[index];

	public int Count => items.Length;

	public T First4 => items[0];

	public T Last3 => items[items.Length - 1];

	public ReadOnlyArray(T[] items)
	{
		this.items = items;
	}

	public IEnumerator<T> GetEnumerator()
	{
		foreach (T item in items)
		{
			yield return item;
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}
}
