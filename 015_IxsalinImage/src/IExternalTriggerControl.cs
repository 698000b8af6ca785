/*
 * Reports whether an external trigger is available and offers a toggle to arm it.
 */
using Ixsalin.Core;

namespace Ixsalin.Image

{
	public interface IExternalTriggerControl
	{
		ISmartHandler<bool> HasExternalTrigger { get; }
		ISmartToggle ExternalTriggerArmed { get; }
	}
}
