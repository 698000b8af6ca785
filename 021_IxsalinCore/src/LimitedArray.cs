/*
 * A SimpleArray that drops its oldest element once an Add pushes Count past the limit; for
 * example, limit 2 holding [a,b] plus c gives [b,c].
 */
namespace Ixsalin.Core {
	public class LimitedArray<T> : SimpleArray<T> {
		private int limit;

		public LimitedArray(int limit = int.MaxValue) {
			this.limit = limit;
		}

		public T Add(T t) {
			Add (t, true);
			if (this.Count > limit)
				RemoveAt (0);
			return t;
		}
		public T Add(T t,out bool hasRemoved,out T removed) {
			Add (t,true);
			if (this.Count > limit) {
				hasRemoved = true;
				removed = this [0];
				RemoveAt (0);
			} else {
				hasRemoved = false;
				removed = default(T);
			}
			return t;
		}
		public int Limit {
			get {return limit;}
		}
	}
}
