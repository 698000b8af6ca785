/*
 * Holds a factory and, on each call to Run, invokes it again and stores the return value in
 * Result. Before the first Run, Result is the default of T0.
 */
using System;

namespace App.Imaging
{
	public class DeferredValue2<T0> : IResultHolder<T0>, IRunnable
	{
		Func<T0> factory;
		T0 result;

		public DeferredValue2(Func<T0> factory) {
			this.factory = factory;
		}

		public void Run() {
			Result = factory();
		}

		public T0 Result {
			get {
				return result;
			}
			private set {
				result = value;
			}
		}
	}
}
