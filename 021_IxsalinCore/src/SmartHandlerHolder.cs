using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// Follows the handler it is pointed at: its value is that handler's value, or the null value
	/// when it holds none, and it fires Updated whenever the held handler does or the value changes
	/// on SetHandler/Clear.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartHandlerHolder<T> : BaseSimpleUpdatable, ISmartHandler<T>
	{
		ISmartHandler<T> handler;
		T nullValue;
		T last;

		public SmartHandlerHolder()
			: this(default(T))
		{
		}

		public SmartHandlerHolder(T nullValue)
		{
			this.nullValue = nullValue;
			last = nullValue;
		}

		public SmartHandlerHolder(ISmartHandler<T> handler)
			: this(default(T))
		{
			SetHandler(handler);
		}

		public void Clear()
		{
			SetHandler(null);
		}

		public void SetHandler(ISmartHandler<T> toSet)
		{
			if (handler != null)
				handler.Updated -= OnHandlerUpdated;

			handler = toSet;

			if (handler != null)
				handler.Updated += OnHandlerUpdated;

			UpdateIfChanged();
		}

		public void SetNullValue(T value)
		{
			nullValue = value;
			UpdateIfChanged();
		}

		private void UpdateIfChanged()
		{
			if (Tools.AreTheSame(last, Value))
				return;

			OnHandlerUpdated();
		}

		private void OnHandlerUpdated()
		{
			last = Value;
			FireUpdated();
		}

		public override string ToString()
		{
			return handler != null ? handler.ToString() : (nullValue != null ? nullValue.ToString() : string.Empty);
		}

		public T Value
		{
			get { return handler != null ? handler.Value : nullValue; }
		}
	}

	/// <summary>
	/// A settable holder: reads and writes go to the held handler; with none it keeps the null value.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartSettableHandlerHolder<T> : BaseSimpleUpdatable, ISetableSmartHandler<T>
	{
		ISetableSmartHandler<T> handler;
		T nullValue;
		T last;

		public SmartSettableHandlerHolder()
			: this(default(T))
		{
		}

		public SmartSettableHandlerHolder(T nullValue)
		{
			this.nullValue = nullValue;
			last = nullValue;
		}

		public void Clear()
		{
			SetHandler(null);
		}

		public void SetHandler(ISetableSmartHandler<T> toSet)
		{
			if (handler != null)
				handler.Updated -= OnHandlerUpdated;

			handler = toSet;

			if (handler != null)
				handler.Updated += OnHandlerUpdated;

			if (!Tools.AreTheSame(last, Value))
				OnHandlerUpdated();
		}

		private void OnHandlerUpdated()
		{
			last = Value;
			FireUpdated();
		}

		public void ClearValue()
		{
			if (handler != null)
				handler.ClearValue();
		}

		public static implicit operator T(SmartSettableHandlerHolder<T> holder)
		{
			return holder.Value;
		}

		public override string ToString()
		{
			return handler != null ? handler.ToString() : (nullValue != null ? nullValue.ToString() : string.Empty);
		}

		public T Value
		{
			get { return handler != null ? handler.Value : nullValue; }
			set
			{
				if (handler != null)
					handler.Value = value;
			}
		}
	}

	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartActionHolder : ISmartAction
	{
		private ISmartAction action;
		private SmartHandlerHolder<bool> canPerform;

		public SmartActionHolder(ISmartAction action = null)
		{
			canPerform = new SmartHandlerHolder<bool>(false);
			SetAction(action);
		}

		public void Clear()
		{
			SetAction(null);
		}

		public void SetAction(ISmartAction value)
		{
			if (action != null) action.Invoked -= OnInvoke;
			action = value;
			canPerform.SetHandler(action != null ? action.CanPerform : null);
			if (action != null) action.Invoked += OnInvoke;
		}

		private void OnInvoke()
		{
			Tools.FireHandler(Invoked);
		}

		public void Perform()
		{
			if (action != null) action.Perform();
		}

		public ISmartHandler<bool> CanPerform { get { return canPerform; } }

		public event SimpleHandler Invoked;
	}

	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartToggleHolder : BaseSimpleUpdatable, ISmartToggle
	{
		private ISmartToggle toggle;
		private SmartHandlerHolder<bool> isOn;
		private SmartHandlerHolder<string> text;
		private SmartActionHolder on;
		private SmartActionHolder off;
		private SmartActionHolder toggleAction;

		public SmartToggleHolder()
			: this(string.Empty)
		{
		}

		/// <param name="nullText">The text shown while no toggle is held</param>
		public SmartToggleHolder(string nullText)
		{
			isOn = new SmartHandlerHolder<bool>(false);
			text = new SmartHandlerHolder<string>(nullText);
			on = new SmartActionHolder();
			off = new SmartActionHolder();
			toggleAction = new SmartActionHolder();
		}

		public SmartToggleHolder(ISmartToggle toggle)
			: this(string.Empty)
		{
			Set(toggle);
		}

		public void Clear()
		{
			Set(null);
		}

		public void Set(ISmartToggle value)
		{
			toggle = value;
			isOn.SetHandler(value != null ? value.IsOn : null);
			text.SetHandler(value != null ? value.Text : null);
			on.SetAction(value != null ? value.On : null);
			off.SetAction(value != null ? value.Off : null);
			toggleAction.SetAction(value != null ? value.Toggle : null);
			FireUpdated();
		}

		public ISmartHandler<bool> IsOn { get { return isOn; } }

		public ISmartAction On { get { return on; } }

		public ISmartAction Off { get { return off; } }

		public ISmartAction Toggle { get { return toggleAction; } }

		public ISmartHandler<string> Text { get { return text; } }
	}
}
