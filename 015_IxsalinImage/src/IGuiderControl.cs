/*
 * Guider commands: guide in a direction, write a port value passed as an int named nibble, pulse a
 * direction for a number of milliseconds, and stop guiding.
 */
using Ixsalin.Core;

namespace Ixsalin.Image

{
	public interface IGuiderControl
	{
		IDeviceConnection Connection { get; }
		ISmartHandler<bool> HasGuiderControl { get; }

		void Guide(GuideDirection direction);
		void GuidePort(int nibble);
		void PulseGuide(GuideDirection direction, int ms);
		void StopGuiding();
	}
}
