/*
 * Extends List<T> with add helpers that return the added item, first and last accessors, indexing
 * from the end, and static mapping and filtering. Mapping and filtering always build a new
 * ExtendedList. ElementType records typeof(T) at construction for ITypeCheck.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace App.Imaging;

public class ExtendedList<T> : List<T>, IItemList<T>, IEnumerable<T>, IEnumerable, ITypeCheck
{
	private Type elementType;

	public static IItemList<T> Empty => new ExtendedList<T>();

	/// <summary>
	/// First3 and Last2 index the list directly, so both throw ArgumentOutOfRangeException when the
	/// list is empty.
	/// </summary>
	public T First3 => base[0];

	public T Last2 => base[Count - 1];

	public Type ElementType => elementType;

	public ExtendedList()
	{
		elementType = typeof(T);
	}

	public ExtendedList(IEnumerable<T> items)
		: this()
	{
		AddRange(items);
	}

	public T Append(T item)
	{
		Add(item);
		return item;
	}

	public TItem Append2<TItem>(TItem item) where TItem : T
	{
		Add(item);
		return item;
	}

	/// <summary>
	/// Casting to T throws InvalidCastException when the value has another type. For a reference
	/// type T, null returns false and nothing is added. Any other value is appended and the method
	/// returns true.
	/// </summary>
	public bool Matches(object value)
	{
		T val = (T)value;
		if (val == null)
		{
			return false;
		}
		T val2 = Append(val);
		return true;
	}

	public void AppendAll<TItem>(IItemList<TItem> items) where TItem : T
	{
		using IEnumerator<TItem> enumerator = items.GetEnumerator();
		while (enumerator.MoveNext())
		{
			TItem current = enumerator.Current;
			Add(current);
		}
	}

	public bool TryRemoveLast()
	{
		if (base.Count == 0)
		{
			return false;
		}
		RemoveAt(base.Count - 1);
		return true;
	}

	public static IItemList<TResult> Select<TResult>(IItemList<T> source, Func<T, TResult> selector)
	{
		ExtendedList<TResult> result = new ExtendedList<TResult>();
		foreach (T item in source)
		{
			TResult val = result.Append(selector(item));
		}
		return result;
	}

	public static IItemList<T> Select(IItemList<T> source, Func<T, bool> predicate)
	{
		ExtendedList<T> result = new ExtendedList<T>();
		foreach (T item in source)
		{
			if (predicate(item))
			{
				T val = result.Append(item);
			}
		}
		return result;
	}

	/// <summary>
	/// FromEnd(0) is the last item and FromEnd(1) the one before it. An offset equal to Count or
	/// larger throws.
	/// </summary>
	public T FromEnd(int offset)
	{
		return base[base.Count - offset - 1];
	}
}
