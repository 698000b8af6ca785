/*
 * Stores a factory and calls it only when Run executes. Value holds default(T) until then.
 */
using System;

namespace App.Imaging;
public class DeferredValue<T> : IRunnable
{
	private Func<T> factory;
	private T value;
	public DeferredValue (Func<T> factory)
	{
		this.factory = factory;
		return;
	}

	/// <summary>
	/// Each call invokes the factory again and overwrites the previous value.
	/// </summary>
	public void Run ()
	{
		value = factory.Invoke ();
		return;
	}

	public T Value
	{
		get {
			return value;
		}
	}

}
