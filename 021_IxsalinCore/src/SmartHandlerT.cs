using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// Holds a value and fires Updated once for each change; setting an equal value does nothing.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartHandler<T> : BaseSimpleUpdatable, ISetableSmartHandler<T>
	{
		T t;
		T prev;
		T initValue;

		public SmartHandler()
			: this(default(T))
		{
		}

		public SmartHandler(T t)
		{
			this.t = t;
			prev = t;
			initValue = t;
		}

		public void SetValue(T value)
		{
			if (Tools.AreTheSame(t, value))
				return;

			SetAndFire(value);
		}

		/// <summary>
		/// Sets the value and fires Updated even when the value is the same one.
		/// </summary>
		public void SetAndFire(T value)
		{
			prev = t;
			t = value;
			FireUpdated();
		}

		public void ClearValue()
		{
			SetValue(initValue);
		}

		public override string ToString()
		{
			return t != null ? t.ToString().RemoveCamelCase() : string.Empty;
		}

		public T Value
		{
			get { return t; }
			set { SetValue(value); }
		}

		public T Prev
		{
			get { return prev; }
		}

		public static implicit operator T(SmartHandler<T> handler)
		{
			return handler.Value;
		}
	}

	/// <summary>
	/// A settable handler that always holds the default of T and never reports a change.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartSetableHandlerEmpty<T> : ISetableSmartHandler<T>
	{
		public event SimpleHandler Updated { add { } remove { } }

		public void ClearValue()
		{
		}

		public T Value
		{
			get { return default(T); }
			set { }
		}
	}
}
