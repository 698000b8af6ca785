/*
 * Chooses the guider control source and a telescope from a list, exposing the resulting guide
 * control, a choose action and shutdown.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IGuiderControlManager : IShutdown
	{
		ISetableSmartHandler<GuiderControlSource> Type { get; }
		IGuiderControl GuideControl { get; }
		ISetableSmartHandler<ITelescope> SelectedTelescope { get; }
		IArray<ITelescope> Telescopes { get; }

		ISmartAction ChooseTelescope { get; }
	}
}
