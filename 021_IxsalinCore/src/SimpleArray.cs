/*
 * A List<T> that carries an Updated event. Most of its adding and removing helpers take a
 * fireUpdated flag, true by default, and raise Updated once after the change. The static Convert
 * and Filter build new SimpleArrays, and Empty hands out a fresh instance on each call.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace Ixsalin.Core {
	public class SimpleArray<T> : List<T>, IArray<T>, ISimpleUpdatable, IAddable, IEditableArray<T> {
		public event SimpleHandler Updated;
		private Type addType;

		public SimpleArray() :base () {
			addType = (typeof (T));
		}
		public SimpleArray(IEnumerable<T> toAdd) : this() {
			AddRange (toAdd);
		}
		public SimpleArray(params T[] array) : this() {
			AddRange (array);
		}

		public void ClearAndFire(bool fireUpdated = true) {
			Clear ();
			if (fireUpdated)
				FireUpdated ();
		}
		public T Add (T t,bool fireUpdated = true) {
			base.Add (t);
			if (fireUpdated)
				FireUpdated ();
			return t;
		}
		public U Add<U>(U u,bool fireUpdated = true) where U : T {
			base.Add (u);
			if (fireUpdated)
				FireUpdated ();
			return u;
		}
		public bool TryAddObject(object toAdd) {
			return TryAddObject (toAdd, true);
		}
		/// <summary>
		/// Returns false and adds nothing when toAdd is not a T or is null.
		/// </summary>
		public bool TryAddObject(object toAdd,bool fireUpdated = true) {
			if (!(toAdd is T))
				return false;
			var t = (T)toAdd;
			if (t == null)
				return false;
			base.Add (t);
			if (fireUpdated)
				FireUpdated ();
			return true;
		}
		/// <summary>
		/// Inserts before the first element for which comparer(t, element) is true, else appends.
		/// With (a,b)=&gt;a&lt;b, adding 4 to [1,3,5] checks 1 and 3, then inserts before 5, giving
		/// [1,3,4,5].
		/// </summary>
		public T OrderedAdd(T t,Func<T,T,bool> comparer,bool fireUpdated = true) {
			int c = this.Count;																	
			for (int i = 0; i < c; i++) {
				if (comparer.Invoke (t, this [i])) {
					base.Insert (i, t);
					if (fireUpdated)
						FireUpdated();
					return t;
				}
			}

			base.Add (t);
			if (fireUpdated)
				FireUpdated ();
			return t;
		}
		public void AddRange<U>(IArray<U> list,bool fireUpdated = true) where U : T {
			foreach (var u in list)
				base.Add (u);
			if (fireUpdated)
				FireUpdated ();
		}
		/// <summary>
		/// Copies the first n elements by index, so n must not exceed list.Count.
		/// </summary>
		public void AddRange<U>(IArray<U> list, int n,bool fireUpdated = true) where U : T {
			for (int i = 0; i < n; i++)
				base.Add (list [i]);
			if (fireUpdated)
				FireUpdated ();
		}


		/// <summary>
		/// AddRange here is List.AddRange, which raises nothing, so Updated fires once below.
		/// </summary>
		public void AddArray(T[] array,bool fireUpdated = true) {
			AddRange (array);
			if (fireUpdated)
				FireUpdated ();
		}
		public void AddArray(T[] array,int n,bool fireUpdated = true) {
			for (int i = 0; i < n; i++) {
				base.Add (array [i]);
			}
			if (fireUpdated)
				FireUpdated ();
		}
		public bool RemoveLast(bool fireUpdated = true) {
			if (Count == 0)
				return false;
			RemoveAt (Count - 1);
			if (fireUpdated)
				FireUpdated ();
			return true;
		}
		public T Replace(int i,T value,bool fireUpdated = true) {
			this [i] = value;
			if (fireUpdated)
				FireUpdated ();
			return value;
		}
		/// <summary>
		/// Clear raises nothing, so at most one Updated follows the refill.
		/// </summary>
		public void SetFrom(IArray<T> toSet,bool fireUpdated = true) {
			Clear ();
			AddRange (toSet, fireUpdated);
		}
		#region CONVERT FILTER
		public static IArray<U> Convert<U>(IArray<T> array,Func<T,U> converter) {
			var outputArray = new SimpleArray<U> ();
			foreach (var t in array)
				outputArray.Add (converter.Invoke (t));
			return outputArray;
		}
		public static IArray<T> Filter (IArray<T> array,Func<T,bool> filter) {
			var outputArray = new SimpleArray<T> ();
			foreach (var t in array) {
				if (filter.Invoke (t))
					outputArray.Add (t);
			}
			return outputArray;
		}
		#endregion

		public void FireUpdated() {
			Tools.FireHandler(Updated);
		}		
		/// <summary>
		/// Counts back from the last element: FromEnd(0) is Last and FromEnd(1) is the one before
		/// it.
		/// </summary>
		public T FromEnd(int i) {
			return this [this.Count - i - 1];
		}
		public T First {
			get {return this[0];}
		}
		public T Last {
			get {return this[this.Count - 1];}
		}
		public Type AddType {
			get {return addType;}
		}

		public static IArray<T> Empty {
			get {return new SimpleArray<T> ();}
		}
	}
}
