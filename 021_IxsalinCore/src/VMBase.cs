using System;
using System.Reflection;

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

		protected void FireNotification(string property, EventHandler additionalHandler)
		{
			FireChange(property, additionalHandler);
		}
	}
}
