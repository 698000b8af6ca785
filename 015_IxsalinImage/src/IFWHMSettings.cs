/*
 * Holds the single FullScreen setting, typed as FWHMFullScreenMode, for FWHM display.
 */
using Ixsalin.Core;
using System.Reflection;

namespace Ixsalin.Image
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public interface IFWHMSettings
	{
		ISetableSmartHandler<FWHMFullScreenMode> FullScreen { get; }
	}
}
