/*
 * A focuser device: connection, a chooser action, the current position, a target range with an
 * action to set it, and a moving flag.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFocuser
	{
		IDeviceConnection Connection { get; }

		ISmartAction ChooseFocuser { get; }
		ISmartHandler<int> Position { get; }
		ISmartRangeInt TargetPosition { get; }
		ISmartAction SetPosition { get; }

		ISmartHandler<bool> IsMoving { get; }
	}
}
