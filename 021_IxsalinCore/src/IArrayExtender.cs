/*
 * Extension methods that copy an IArray into a plain array, map or filter it into a new
 * SimpleArray, or join two arrays into a new one; the source arrays are only read.
 */
using System;

namespace Ixsalin.Core {
	public static class IArrayExtender {
		public static T[] CreateArray<T> (this IArray<T> iArray)	{
			int count = iArray.Count;
			var outputArray = new T[count];
			for (int i = 0; i < count; i++) {
				outputArray [i] = iArray [i];
			}
			return outputArray;
		}
		public static IArray<U> Convert<U,T>(this IArray<T> array,Func<T,U> converter) {
			return SimpleArray<T>.Convert (array, converter);
		}
		public static IArray<T> Filter<T> (this IArray<T> array, Func<T,bool> filter) {
			return SimpleArray<T>.Filter (array, filter);
		}
		/// <summary>
		/// The elements of array come first, then those of toAdd.
		/// </summary>
		public static IArray<T> Combine<T>(this IArray<T> array, IArray<T> toAdd) {
			var newArray = new SimpleArray<T> ();
			newArray.AddRange (array);
			newArray.AddRange (toAdd);
			return newArray;
		}
	}
}
