/*
 * Holders that point at another IArray and re-raise its Updated as their own, so listeners can
 * stay attached while the held array is swapped. The single-type holder allows a null array, which
 * reads as empty for Count and enumeration. The editable variant also forwards edits, and the
 * two-type holder exposes an IArray<T> as IArray<IT>.
 */
using System.Collections;
using System.Collections.Generic;

namespace Ixsalin.Core {
	public class SimpleArrayHolder<T> : BaseSimpleUpdatable, IArray<T> {
		private IArray<T> array;

		public SimpleArrayHolder (IArray<T> array = null) {
			this.array = array;
			if (array != null) {
				SetFrom (array);
			}
		}
		public virtual void Clear() {
			SetFrom(null);
		}
		/// <summary>
		/// Unsubscribes from the old array before subscribing to the new one, so a swapped-out
		/// array no longer triggers this holder; it fires once even when both are null.
		/// </summary>
		public void SetFrom(IArray<T> array) {
			if (this.array != null) {
				this.array.Updated -= FireUpdated;
			}
			this.array = array;
			if (this.array != null) {
				this.array.Updated += FireUpdated;
			}
			FireUpdated ();
		}

		public IEnumerator GetEnumerator () {
			if (array == null) {
				foreach (var el in SimpleArray<T>.Empty) {
					yield return el;
				}
			} else {
				foreach (var el in array) {
					yield return el;
				}
			}
		}
		IEnumerator<T> IEnumerable<T>.GetEnumerator () {
			if (array == null) {
				foreach (var el in SimpleArray<T>.Empty) {
					yield return el;
				}
			} else {
				foreach (var el in array) {
					yield return el;
				}
			}
		}

		public T this [int index] {
			get {return array [index];}
		}
		public T First {
			get {return array.First;}
		}
		public T Last {
			get {return array.Last;}
		}
		public int Count {
			get {return array == null ? 0 : array.Count;}
		}
		public IArray<T> Raw {
			get {return array;}
		}
	}

	public class SimpleEditableArrayHolder<T> : SimpleArrayHolder<T>, IEditableArray<T> {
		private IEditableArray<T> array;

		public SimpleEditableArrayHolder (IEditableArray<T> array = null) : base (array) {
			this.array = array;
		}

		/// <summary>
		/// The cast picks the editable overload, so the typed field is cleared too.
		/// </summary>
		public override void Clear() {
			SetFrom((IEditableArray<T>)null);
		}

		/// <summary>
		/// Listeners get two updates per call: one from base.SetFrom and one here.
		/// </summary>
		public void SetFrom(IEditableArray<T> array) {
			this.array = array;
			base.SetFrom (array);
			base.FireUpdated ();
		}
		public void ClearAndFire(bool fireUpdated) {
			array.ClearAndFire (fireUpdated);
		}
		public T Add (T t, bool fireUpdated) {
			array.Add (t, fireUpdated);
			return t;
		}
		/// <summary>
		/// Forwards to the held array, whose Updated then reaches this holder through the
		/// subscription.
		/// </summary>
		new public void FireUpdated() {
			array.FireUpdated ();
		}
	}

	public class SimpleArrayHolder<IT,T> : BaseSimpleUpdatable, IArray<IT> where T : IT {
		private IArray<T> array;
		public SimpleArrayHolder(IArray<T> array) {
			this.array = array;
			AddListen (array, FireUpdated, false);
		}
		#region IEnumerable[IT] implementation
		public IEnumerator GetEnumerator () {
			foreach (var el in array) {
				yield return el;
			}
		}

		IEnumerator<IT> IEnumerable<IT>.GetEnumerator () {
			foreach (var el in array) {
				yield return el;
			}
		}

		public IT this [int index] {
			get {return array [index];}
		}
		public IT First {
			get {return array.First;}
		}
		public IT Last {
			get {return array.Last;}
		}
		public int Count {
			get {return array.Count;}
		}
		public IArray<T> Raw {
			get {return array;}
		}
		#endregion
	}
}
