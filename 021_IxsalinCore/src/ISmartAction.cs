using System;
using System.Reflection;
using System.Windows.Input;

namespace Ixsalin.Core
{
	public interface ISmartAction
	{
		ISmartHandler<bool> CanPerform { get; }
		event SimpleHandler Invoked;
		void Perform();
	}

	public interface ISmartToggle
	{
		ISmartHandler<bool> IsOn { get; }
		ISmartAction On { get; }
		ISmartAction Off { get; }
		ISmartAction Toggle { get; }
		ISmartHandler<string> Text { get; }
	}

	/// <summary>
	/// Performs its action only while CanPerform holds, then fires Invoked.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class BaseSmartAction : BaseListener
	{
		private Action onInvoked;
		private ISmartHandler<bool> canPerform;

		protected BaseSmartAction(Action onInvoked, ISmartHandler<bool> canPerform)
		{
			this.onInvoked = onInvoked;
			this.canPerform = canPerform ?? SmartHandler.AlwaysTrue;
		}

		public void Perform()
		{
			if (!canPerform.Value)
				return;

			Tools.PerformAction(onInvoked);
			Tools.FireHandler(Invoked);
		}

		public ISmartHandler<bool> CanPerform
		{
			get { return canPerform; }
		}

		public event SimpleHandler Invoked;
	}

	public enum SmartToggleCommandID
	{
		On,
		Off,
		Toggle
	}

	public enum SmartRangeCommandID
	{
		Forward,
		Back,
		SetValue
	}

	/// <summary>
	/// An ICommand that runs an action while its owner lets it (SetCanExecute).
	/// </summary>
	public class SimpleCommand : ICommand
	{
		private Action action;
		private bool canExecute;

		public SimpleCommand(Action action, bool canExecute = true)
		{
			this.action = action;
			this.canExecute = canExecute;
		}

		public SimpleCommand(ISmartAction action, bool canExecute = true)
			: this(action.Perform, canExecute)
		{
		}

		public void SetCanExecute(bool value)
		{
			if (canExecute == value)
				return;

			canExecute = value;
			var handler = CanExecuteChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public bool CanExecute(object parameter)
		{
			return canExecute;
		}

		public void Execute(object parameter)
		{
			if (canExecute)
				Tools.PerformAction(action);
		}

		public event EventHandler CanExecuteChanged;
	}

	public class RelayCommand : SimpleCommand
	{
		public RelayCommand(Action action, bool canExecute = true)
			: base(action, canExecute)
		{
		}
	}

	public interface ICommandThreadCommand
	{
		void Process();
	}

	public interface ICommandThread
	{
		void AddCommand(ICommandThreadCommand command);
	}

	/// <summary>
	/// A SimpleCommand that hands its action the value it was made with.
	/// </summary>
	public class SimpleCommand<T> : SimpleCommand
	{
		public SimpleCommand(Action<T> action, T value, bool canExecute = true)
			: base(() => action(value), canExecute)
		{
		}
	}
}
