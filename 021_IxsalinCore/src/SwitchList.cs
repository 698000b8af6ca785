/*
 * Double buffers: writers add to the active list under a lock, and Switch flips which list is
 * active, clears the new active one and returns the old one with what was gathered. A returned
 * list stays valid only until the following Switch, which clears it for reuse.
 */
using System.Collections.Generic;

namespace Ixsalin.Core {
	public class SwitchList<T> {
		private bool isOne;
		private SimpleArray<T> one,two;
		private object padlock;
		private SimpleArray<T> empty;

		public SwitchList () {
			isOne = true;
			one = new SimpleArray<T>();
			two = new SimpleArray<T>();
			padlock = new object ();
			empty = new SimpleArray<T> ();
		}

		public void Add(T t) {
			lock (padlock) {
				if (isOne) {
					one.Add (t);
				} else {
					two.Add (t);
				}
			}
		}
		/// <summary>
		/// Moves t to the end of the active list, or just appends it when it is absent.
		/// </summary>
		public void RemoveAndAdd(T t) {
			lock (padlock) {
				SimpleArray<T> c = isOne ? one : two;
				c.Remove (t);
				c.Add (t);
			}
		}
		public void AddRange(IEnumerable<T> list) {
			lock (padlock) {
				if (isOne) {
					one.AddRange (list);
				} else {
					two.AddRange (list);
				}
			}
		}

		/// <summary>
		/// When the active list is empty, returns the shared empty list without switching; this
		/// check runs outside the lock.
		/// </summary>
		public IArray<T> Switch() {
			try {
				if (isOne) {
					if (one.Count == 0)
						return empty;
				} else {
					if (two.Count == 0)
						return empty;
				}
			} catch(System.Exception e) {
				CrashReporter.WriteException ("SwitchList.Switch", e);
			}
			lock (padlock) {
				isOne = !isOne;
				if (isOne) {
					one.Clear ();
					return two;
				} else {
					two.Clear ();
					return one;
				}
			}
		}
	}
	public class SwitchList<IT,T> where T : IT {
		private bool isOne;
		private PublicArray<IT,T> one,two;
		private object padlock;

		public SwitchList () {
			isOne = true;
			one = new PublicArray<IT,T>();
			two = new PublicArray<IT,T>();
			padlock = new object ();
		}

		public void Add(T t) {
			lock (padlock) {
				if (isOne) {
					one.Add (t);
				} else {
					two.Add (t);
				}
			}
		}
		/// <summary>
		/// An empty list returns before locking.
		/// </summary>
		public void AddRange(IArray<T> list) {
			if (list.Count == 0)
				return;
			lock (padlock) {
				if (isOne) {
					one.AddRange (list);
				} else {
					two.AddRange (list);
				}
			}
		}

		public IArray<IT> Switch() {
			lock (padlock) {
				isOne = !isOne;
				if (isOne) {
					one.Clear ();
					return two;
				} else {
					two.Clear ();
					return one;
				}
			}
		}
	}
}
