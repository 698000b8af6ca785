/*
 * Exposes a plain array as IArray with a logical count that may be shorter than the array; a
 * negative count means the full length.
 */
using System.Collections;
using System.Collections.Generic;

namespace Ixsalin.Core {
	public class RawArray<T> : BaseSimpleUpdatable, IArray<T> {
		private T[] array;
		private int count;

		public RawArray(T[] array,int count = -1) {
			this.array = array;
			this.count = count < 0 ? array.Length : count;
		}
		public RawArray(params T[] array) {
			this.array = array;
			this.count = array.Length;
		}

		#region IArray[T] implementation
		public T this [int index] {
			get {return array [index];}
		}
		public IEnumerator<T> GetEnumerator () {
			for (int i = 0; i < count; i++) {
				yield return array[i];
			}
		}
		IEnumerator IEnumerable.GetEnumerator () {
			return GetEnumerator ();
		}
		#endregion
		public T[] Raw {
			get {return array;}
		}
		public int Count {
			get {return count;}
		}
		public T First {
			get {return array [0];}
		}
		/// <summary>
		/// Uses the logical count, so with length 10 and count 4, Last is array[3].
		/// </summary>
		public T Last {
			get {return array [count - 1];}
		}
	}
}
