/*
 * Two wrappers around a SimpleArray<T> that expose it read-only as IArray<IT>. PublicArray
 * forwards changes to the backing list and raises its own update only when asked. ArrayBase holds
 * a PublicArray and lets only subclasses change it. It raises its update after each change by
 * default, and it saves or loads the backing list as XML under the name List.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixsalin.Core {
	public class PublicArray<IT,T> : BaseSimpleUpdatable, IArray<IT> where T : IT {
		private SimpleArray<T> array;
		/// <summary>
		/// A null argument gets a fresh empty list; otherwise the given list is shared, so changes
		/// made through either reference show in both.
		/// </summary>
		public PublicArray(SimpleArray<T> array = null) {
			if (array == null)
				this.array = new SimpleArray<T> ();
			else
				this.array = array;
		}


		public void Clear(bool fireUpdated = false) {
			array.Clear ();
			if (fireUpdated)
				FireUpdated ();
		}

		/// <summary>
		/// Adds without raising this wrapper's update.
		/// </summary>
		public T Add(T u) {
			return Add (u,false);
		}
		public T Add(T u,bool fireUpdated) {
			array.Add (u);
			if (fireUpdated)
				FireUpdated ();
			return u;
		}
		public void AddRange(IEnumerable<T> us) {
			array.AddRange (us);
		}
		public T OrderedAdd(T t,Func<T,T,bool> comparer,bool fireUpdated = true) {
			return array.OrderedAdd (t, comparer, fireUpdated);
		}
		public IT this [int index] {
			get {return array [index];}
		}
		public T Insert (int index, T u, bool fireUpdated = false) {
			array.Insert (index, u);
			if (fireUpdated)
				FireUpdated ();
			return u;
		}
		/// <summary>
		/// Returns true whenever it returns; an out-of-range index throws from List.RemoveAt
		/// instead.
		/// </summary>
		public bool RemoveAt (int i) {
			array.RemoveAt (i);
			return true;
		}
		#region IEnumerable[IT] implementation
		public IEnumerator<IT> GetEnumerator () {
			foreach (var el in array) {
				yield return el;
			}
		}

		IEnumerator IEnumerable.GetEnumerator () {
			return GetEnumerator ();
		}
		#endregion
		public int Count {
			get {return array.Count;}
		}
		public IT First {
			get {return array [0];}
		}
		public IT Last {
			get {return array [array.Count - 1];}
		}
		/// <summary>
		/// Replacing the backing list through the setter raises no update.
		/// </summary>
		public SimpleArray<T> SimpleArray {
			get {return array;}
			set {array = value;}
		}
	}

	public class ArrayBase<IT,T> : BaseTimeListener, ISimpleUpdatable, ISaveable, IArray<IT> where T : IT {
		private PublicArray<IT,T> array;

		public ArrayBase(ITimingHelper timing = null) : base (timing) {
			array = new PublicArray<IT,T> ();
		}

		#region ISaveable
		public void Save (string file) {
			XMLHelper.SaveListToXML (array.SimpleArray, file, "List");
		}
		public bool Load (string file) {
			return XMLHelper.ReadListFromXML (array.SimpleArray, file, "List");
		}
		#endregion

		protected T Add(T t,bool fireChange = true) {
			array.Add (t);
			if (fireChange)
				FireUpdated ();
			return t;
		}
		protected U Add<U>(U u,bool fireChange = true) where U : T {
			array.Add (u);
			if (fireChange)
				FireUpdated ();
			return u;
		}
		protected bool Remove(T t,bool fireChange = true) {
			if (!array.SimpleArray.Remove (t))
				return false;
			if (fireChange)
				FireUpdated ();
			return true;
		}
		protected void RemoveAt(int i,bool fireChange = true) {
			array.SimpleArray.RemoveAt (i);
			if (fireChange)
				FireUpdated ();
		}
		/// <summary>
		/// Removes the first match with an update; returns false when the lookup yields null.
		/// </summary>
		protected bool RemoveFirstOrDefault(Func<T,bool> func) {
			var t = SimpleArray.FirstOrDefault (func);
			if (t == null)
				return false;
			Remove (t);
			return true;
		}
		protected void Insert(int index,T t,bool fireUpdated = true) {
			// An index past Count appends instead of throwing: with Count 3, index 5 adds at the
			// end, while index 3 goes through Insert at the same position.
			if (index > Count) {
				Add (t, false);
			} else {
				array.Insert (index, t);
			}
			if (fireUpdated)
				FireUpdated ();
		}
		/// <summary>
		/// Returns without an update if t is absent; the index is clamped after the removal, so in
		/// [a,b,c] moving a to 5 removes it, clamps to 2 and gives [b,c,a].
		/// </summary>
		protected void Move(T t, int index, bool fireUpdated = true) {
			if (!array.SimpleArray.Remove (t))
				return;
			array.SimpleArray.Insert (Math.Min (index, array.Count), t);
			if (fireUpdated)
				FireUpdated ();
		}
		protected void Clear(bool fireChange = true) {
			array.Clear ();
			if (fireChange)
				FireUpdated ();
		}
		public IT First {
			get {return array [0];}
		}
		public IT Last {
			// Enumerable.Last walks the sequence and throws on an empty array.
			get {return Enumerable.Last (array);}
		}
		public int Count {
			get {return array.Count;}
		}
		public IT this [int index] {
			get {return array [index];}
		}
		public IEnumerator GetEnumerator () {return array.GetEnumerator ();}
		IEnumerator<IT> IEnumerable<IT>.GetEnumerator () {return array.GetEnumerator ();}
		protected IArray<T> SimpleArray {
			get {return array.SimpleArray;}
		}
	}
}
