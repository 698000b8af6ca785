/*
 * Settings for options that are normally hidden. They cover showing those options and stats, a
 * demo camera folder and its switches, star and pixel-value readouts, camera colour mode, and
 * automatic saving of raw data to a directory.
 */
using Ixsalin.Core;
using System.Reflection;

namespace Ixsalin.Image
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public interface IHiddenSettings
	{
		ISetableSmartHandler<bool> ShowHiddenSettings { get; }

		ISetableSmartHandler<bool> ShowStats { get; }

		/// <summary>
		/// DemoCamDir and the four Demo switches that follow form one group by name.
		/// </summary>
		IIxsalinDirectory DemoCamDir { get; }
		ISetableSmartHandler<bool> DemoSaveRaw { get; }
		ISetableSmartHandler<bool> DemoUseExpSets { get; }
		ISetableSmartHandler<bool> DemoUseStackSets { get; }
		ISetableSmartHandler<bool> DemoIgnoreExpTime { get; }

		ISetableSmartHandler<bool> ShowGoodBadStarInfo { get; }
		ISetableSmartHandler<bool> ShowPixelValue { get; }

		ISetableSmartHandler<CameraColourMode> CameraColourMode { get; }

		/// <summary>
		/// AutoSaveRawData pairs by name with RawDataDir.
		/// </summary>
		ISetableSmartHandler<bool> AutoSaveRawData { get; }
		IIxsalinDirectory RawDataDir { get; }
	}
}
