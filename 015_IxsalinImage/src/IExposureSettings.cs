/*
 * Describes camera exposure settings in two interfaces. IExposureSettingsDetails holds the
 * adjustable values as ranges or settable handlers. IExposureSettings inherits them and adds one
 * read-only boolean Has flag per optional feature. Most flags pair by name with a setting, such as
 * HasGain with Gain and HasSonyIMXA3V3SupplyMode with SonyIMXA3V3SupplyMode.
 */
using Ixsalin.Core;
using System.Reflection;

namespace Ixsalin.Image
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public interface IExposureSettings : IExposureSettingsDetails
	{
		/// <summary>
		/// HasCamera has no matching setting in the details interface, unlike the other Has flags
		/// here.
		/// </summary>
		ISmartHandler<bool> HasCamera { get; }
		ISmartHandler<bool> HasPreset { get; }  
		ISmartHandler<bool> HasGain { get; } 
		ISmartHandler<bool> HasOffset { get; }
		ISmartHandler<bool> HasPreview { get; } 
		ISmartHandler<bool> HasDarkMode { get; } 
		ISmartHandler<bool> HasCDC { get; }
		ISmartHandler<bool> HasPadData { get; }
		ISmartHandler<bool> HasHDRMode { get; }
		ISmartHandler<bool> HasEvenIllumination { get; }
		ISmartHandler<bool> HasSonyIMXA3V3SupplyMode { get; }
		ISmartHandler<bool> HasSonyIMXA3V3StartExposureDelay { get; }
		ISmartHandler<bool> HasSonyIMXA3V3EndExposureDelay { get; }
	}

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public interface IExposureSettingsDetails
    {
        /// <summary>
        /// ExposureSecs, Binning and the two long-exposure switches below have no matching Has flag
        /// in IExposureSettings.
        /// </summary>
        ISmartRangeDouble ExposureSecs { get; }
        ISmartRangeInt Binning { get; }
        ISetableSmartHandler<ushort> Preset { get; }
        ISmartRangeInt Gain { get; }
        ISmartRangeInt Offset { get; }

        ISetableSmartHandler<bool> Preview { get; }
        ISetableSmartHandler<bool> DarkMode { get; }
        ISetableSmartHandler<bool> CDC { get; }
        ISetableSmartHandler<bool> PadData { get; }
        ISetableSmartHandler<CameraSpecificOptionsHDRMode> HDRMode { get; }
        ISetableSmartHandler<bool> EvenIllumination { get; }

        /// <summary>
        /// AllowLongExposure and UseExtraLongExposure are separate settable switches with no range
        /// attached.
        /// </summary>
        ISetableSmartHandler<bool> AllowLongExposure { get; }
        ISetableSmartHandler<bool> UseExtraLongExposure { get; }

        ISetableSmartHandler<CameraSpecificOptionsSonyIMXA3V3SupplyMode> SonyIMXA3V3SupplyMode { get; }
        ISmartRangeInt SonyIMXA3V3StartExposureDelay { get; }
        ISmartRangeInt SonyIMXA3V3EndExposureDelay { get; }
    }
}
