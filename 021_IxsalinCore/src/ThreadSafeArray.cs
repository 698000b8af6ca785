/*
 * Lets other threads add and remove items in a pending list under a lock, while readers see a
 * separate live copy. A repeating OnCycle callback copies the pending list into live and raises
 * updates whenever something changed. The two-type version builds live as the fixed items followed
 * by the pending ones and exposes them as IArray<IT>.
 */
using System.Collections;
using System.Collections.Generic;

namespace Ixsalin.Core {
	public class ThreadSafeArray<T> : BaseTimeListener, IArray<T> {
		private bool hasChanged;
		private SimpleArray<T> live;
		private SimpleArray<T> threaded;
		private object padlock;

		public ThreadSafeArray(ITimingHelper timing) : base (null) {
			hasChanged = false;
			live = new SimpleArray<T> ();
			threaded = new SimpleArray<T> ();
			padlock = new object ();
			AddRepeat (OnCycle, "ThreadSafeArray");
		}
		/// <summary>
		/// The hasChanged test runs without the lock and skips the copy on cycles with no edits.
		/// </summary>
		private void OnCycle () {
			if (!hasChanged)
				return;
			lock (padlock) {
				live.ClearAndFire (false);
				live.SetFrom (threaded);
				hasChanged = false;
			}
			// The live list and this object both notify after the lock is released.
			live.FireUpdated ();
			FireUpdated ();
		}

		public void Add(T t) {
			lock (padlock) {
				threaded.Add (t);
				hasChanged = true;
			}
		}
		public void Remove(T t) {
			lock (padlock) {
				threaded.Remove (t);
				hasChanged = true;
			}
		}
		/// <summary>
		/// Reads the pending list without taking padlock.
		/// </summary>
		public int NmrThreaded() {
			return threaded.Count;
		}
		public T GetThreaded(int i) {
			return threaded [i];
		}

		#region IArray[T] implementation
		public T this [int index] {
			get {return live  [index];}
		}
		public T First {
			get {return live.First;}
		}
		public T Last {
			get {return live.Last;}
		}
		public int Count {
			get {return live.Count;}
		}
		public IEnumerator<T> GetEnumerator () {
			return live.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator () {
			return live.GetEnumerator ();
		}
		#endregion
	}
	public class ThreadSafeArray<IT,T> : BaseTimeListener, IArray<IT> where T : IT {
		private bool hasChanged;
		private SimpleArray<IT> live,fixedList;
		private SimpleArray<T> threaded;
		private object padlock;

		public ThreadSafeArray(ITimingHelper timing) : base (timing) {
			hasChanged = false;
			live = new SimpleArray<IT> ();
			threaded = new SimpleArray<T> ();
			fixedList = new SimpleArray<IT> ();
			padlock = new object ();
			AddRepeat (OnCycle, "ThreadSafeArray");
		}
		/// <summary>
		/// For example, fixed [x] and pending [a,b] give live [x,a,b]; the rebuild is silent, and
		/// only this object's update fires.
		/// </summary>
		private void OnCycle () {
			if (!hasChanged)
				return;
			lock (padlock) {
				live.ClearAndFire (false);
				live.SetFrom (fixedList,false);
				foreach (var t in threaded)
					live.Add (t,false);
				hasChanged = false;
			}
			FireUpdated ();
		}
		/// <summary>
		/// Sets hasChanged and adds to fixedList without taking padlock.
		/// </summary>
		public void AddFixed(IT t) {
			hasChanged = true;
			fixedList.Add (t);
		}
		public T Add(T t) {
			lock (padlock) {
				threaded.Add (t);
				hasChanged = true;
			}
			return t;
		}
		public void Remove(T t) {
			lock (padlock) {
				threaded.Remove (t);
				hasChanged = true;
			}
		}
		public int NmrThreaded() {
			return threaded.Count;
		}
		public T GetThreaded(int i) {
			return threaded [i];
		}

		#region IArray[IT] implementation
		public IT this [int index] {
			get {return live  [index];}
		}
		public IT First {
			get {return live.First;}
		}
		public IT Last {
			get {return live.Last;}
		}
		public int Count {
			get {return live.Count;}
		}
		public IEnumerator<IT> GetEnumerator () {
			return live.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator () {
			return live.GetEnumerator ();
		}
		#endregion
	}
}
