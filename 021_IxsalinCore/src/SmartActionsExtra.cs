using System;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Ixsalin.Core
{
	public enum SmartActionPlusMode
	{
		/// <summary>
		/// The action can be performed while any of its conditions holds.
		/// </summary>
		CanPerform,
		/// <summary>
		/// The action can be performed only while all of its conditions hold.
		/// </summary>
		AllListenersMustAgree
	}

	/// <summary>
	/// An action whose CanPerform is made from several conditions.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartActionPlus : SmartAction
	{
		public SmartActionPlus(Action onInvoked, params ISmartHandler<bool>[] conditions)
			: this(SmartActionPlusMode.AllListenersMustAgree, onInvoked, conditions)
		{
		}

		public SmartActionPlus(SmartActionPlusMode mode, Action onInvoked, params ISmartHandler<bool>[] conditions)
			: base(onInvoked, new SmartBoolHandler(
				() => mode == SmartActionPlusMode.CanPerform ? conditions.Any(c => c.Value) : conditions.All(c => c.Value),
				conditions.Cast<ISimpleUpdatable>().ToArray()))
		{
		}
	}

	/// <summary>
	/// An action with a state: it can be performed while the state is the one given, and its owner
	/// moves the state on with SetState.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartStateAction<TState> : SmartAction
	{
		private readonly SmartHandler<TState> state;

		public SmartStateAction(TState initialState, Action onInvoked, TState performState)
			: this(new SmartHandler<TState>(initialState), onInvoked, performState)
		{
		}

		private SmartStateAction(SmartHandler<TState> state, Action onInvoked, TState performState)
			: base(onInvoked, new SmartBoolHandler<TState>(state, performState))
		{
			this.state = state;
		}

		public void SetState(TState value)
		{
			state.Value = value;
		}

		public ISmartHandler<TState> State
		{
			get { return state; }
		}
	}

	/// <summary>
	/// An action that can be performed while another state action is in the state given.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartStateActionListener<TState> : SmartAction
	{
		public SmartStateActionListener(SmartStateAction<TState> stateAction, Action onInvoked, TState performState)
			: base(onInvoked, new SmartBoolHandler<TState>(stateAction.State, performState))
		{
		}
	}

	/// <summary>
	/// A toggle that may be switched from any thread; the change is made on the timing thread.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class ThreadSafeSmartToggle : BaseTimeListener, ISmartToggle
	{
		private readonly SmartToggle toggle;

		public ThreadSafeSmartToggle(ITimingHelper timing, Action onAction, string onText, Action offAction, string offText)
			: this(timing, new SmartAction(onAction), onText, new SmartAction(offAction), offText)
		{
		}

		public ThreadSafeSmartToggle(ITimingHelper timing, ISmartAction onAction, string onText, ISmartAction offAction, string offText)
			: base(timing)
		{
			toggle = AddChild(new SmartToggle(onAction, onText, offAction, offText));
			AddListen(toggle, FireUpdated);
		}

		public void SetIsOn(bool isOn)
		{
			Timing.CallNextCycle(() => toggle.SetIsOn(isOn));
		}

		public ISmartHandler<bool> IsOn { get { return toggle.IsOn; } }

		public ISmartAction On { get { return toggle.On; } }

		public ISmartAction Off { get { return toggle.Off; } }

		public ISmartAction Toggle { get { return toggle.Toggle; } }

		public ISmartHandler<string> Text { get { return toggle.Text; } }
	}

	/// <summary>
	/// Follows the smart function it is pointed at, handing on each call of it.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartFunctionHolder<T> : BaseSimpleUpdatable<T>, ISmartFunction<T>
	{
		private ISmartFunction<T> function;

		public SmartFunctionHolder(ISmartFunction<T> function = null)
		{
			Set(function);
		}

		public void Clear()
		{
			Set(null);
		}

		public void Set(ISmartFunction<T> value)
		{
			if (function != null)
				function.Updated -= FireUpdated;

			function = value;

			if (function != null)
				function.Updated += FireUpdated;
		}
	}

	/// <summary>
	/// Something that listens and is shut down when it is done with.
	/// </summary>
	public interface ISimpleUpdatableWithListen : IShutdown
	{
	}

	/// <summary>
	/// A worker thread that waits for its owner's signal (ARESet) before each round of work and
	/// ends when shut down.
	/// </summary>
	public class IxsalinThreadBase : IShutdown
	{
		private readonly string name;
		private readonly AutoResetEvent are = new AutoResetEvent(false);
		private volatile bool isRunning;

		protected IxsalinThreadBase(string name)
		{
			this.name = name;
		}

		protected void Start(Action main)
		{
			isRunning = true;
			var thread = new Thread(() =>
			{
				try
				{
					main();
				}
				catch (Exception e)
				{
					CrashReporter.WriteException(name, e);
				}
			});
			thread.IsBackground = true;
			thread.Name = name;
			thread.Start();
		}

		protected void ARESet()
		{
			are.Set();
		}

		protected void AREWaitOne()
		{
			are.WaitOne();
		}

		protected bool IsRunning
		{
			get { return isRunning; }
		}

		public void Shutdown()
		{
			isRunning = false;
			are.Set();
		}
	}
}
