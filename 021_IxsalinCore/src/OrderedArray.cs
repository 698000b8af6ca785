/*
 * Keeps elements sorted by the comparer, inserting each new one before the first element it is not
 * MoreThan, and caps the size at limit by dropping the last element.
 */
using System;

namespace Ixsalin.Core {
	public class OrderedArray<T> : SimpleArray<T> {
		private Func<T,T,InEquality> comparer;
		private int limit;

		public OrderedArray (Func<T,T,InEquality> comparer,int limit = int.MaxValue) : base () {
			this.comparer = comparer;
			this.limit = limit;
		}
		new public T Add(T t) {
			int c = this.Count;	
			if (c == 0) {
				base.Add (t);
				return t;
			}
			for (int i = 0; i < c; i++) {
				if (comparer.Invoke (t, this [i]) != InEquality.MoreThan) {
					base.Insert (i, t);
					// Insert has already raised the count to c+1, so index c is the old last
					// element.
					if (c == limit) {
						RemoveAt (c);
					}
					return t;
				}
			}
			if (c < limit)
				base.Add (t);
			return t;
		}
		public void AddRange (params T[] list) {
			foreach (var t in list)
				Add (t);
		}
	}
}
