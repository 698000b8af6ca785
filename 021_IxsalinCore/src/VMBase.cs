using System;
using System.Reflection;
using System.Windows.Input;

namespace Ixsalin.Core
{
	/// <summary>
	/// The view-model base of the apps: VMBaseCore's listening and change notification.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class VMBase : VMBaseCore
	{
		protected VMBase(ITimingHelper timing = null)
			: base(timing)
		{
		}

		protected ICommand CreateCommand(Action action)
		{
			return new SimpleCommand(action, true);
		}

		protected ICommand CreateCommand(ISmartAction action)
		{
			return new SimpleCommand(action, true);
		}

		protected void FireNotification(string property, EventHandler additionalHandler)
		{
			FireChange(property, additionalHandler);
		}
	}
}
