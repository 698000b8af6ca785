using System;
using System.Linq;
using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// True while the handler's value passes the function (or is one of the allowed values).
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartBoolHandler<T> : BaseListener, ISmartHandler<bool>
	{
		bool value;
		ISmartHandler<T> handler;
		Func<T, bool> valueFunction;

		public SmartBoolHandler(ISmartHandler<T> handler, Func<T, bool> valueFunction)
		{
			this.handler = handler;
			this.valueFunction = valueFunction;
			AddListen(handler, AssertValue, true);
		}

		public SmartBoolHandler(ISmartHandler<T> handler, params T[] allowedValues)
			: this(handler, t => allowedValues.Contains(t))
		{
		}

		private void AssertValue()
		{
			Tools.UpdateStruct(ref value, valueFunction(handler.Value), Updated);
		}

		public event SimpleHandler Updated;

		public bool Value
		{
			get { return value; }
		}
	}

	/// <summary>
	/// An enum handler seen as a handler of Enum, for editors that work on any enum.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartEnumHandler<T> : ISetableSmartHandler<Enum>
	{
		ISetableSmartHandler<T> handler;

		public SmartEnumHandler(ISetableSmartHandler<T> handler)
		{
			this.handler = handler;
		}

		public event SimpleHandler Updated
		{
			add { handler.Updated += value; }
			remove { handler.Updated -= value; }
		}

		public void ClearValue()
		{
			handler.ClearValue();
		}

		public Enum Value
		{
			get { return (Enum)(object)handler.Value; }
			set { handler.Value = (T)(object)value; }
		}
	}

	/// <summary>
	/// An action whose function may be cancelled (it returns false); Invoked fires only when it was not.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartCancelAction : BaseListener, ISmartAction
	{
		Func<bool> function;

		public SmartCancelAction(Func<bool> function, ISmartHandler<bool> canPerform)
		{
			this.function = function;
			CanPerform = canPerform ?? SmartHandler.AlwaysTrue;
		}

		public void Perform()
		{
			if (!CanPerform.Value)
				return;

			if (function())
				Tools.FireHandler(Invoked);
		}

		public ISmartHandler<bool> CanPerform { get; private set; }

		public event SimpleHandler Invoked;
	}
}
