/*
 * Selects the focuser type and an instance from a list. Exposes the active focuser, a choose
 * action and shutdown.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFocuserManager : IShutdown
	{
		ISetableSmartHandler<FocuserType> Type { get; }
		IFocuser Focuser { get; }
		ISetableSmartHandler<IFocuser> SelectedFocuser { get; }
		IArray<IFocuser> Focusers { get; }

		ISmartAction ChooseFocuser { get; }
	}
}
