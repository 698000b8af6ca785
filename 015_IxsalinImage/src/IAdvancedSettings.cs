using System.Reflection;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Represents a specialist settings application.
    /// </summary>
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public interface IAdvancedSettings
    {
        /// <summary>
        /// Gets the histogram horizontal axis type.
        /// </summary>
        ISetableSmartHandler<HistogramAxisType> XAxisType { get; }

        /// <summary>
        /// Gets the histogram vertical axis type.
        /// </summary>
        ISetableSmartHandler<HistogramAxisType> YAxisType { get; }

        /// <summary>
        /// Gets the image quality type.
        /// </summary>
        ISetableSmartHandler<ImageQualityType> ImageQuality { get; }

        /// <summary>
        /// Gets the image quality visibility.
        /// </summary>
        ISetableSmartHandler<bool> ShowImageQuality { get; }

        /// <summary>
        /// Gets the x direction flip.
        /// </summary>
        ISetableSmartHandler<bool> XFlip { get; }

        /// <summary>
        /// Gets the y direction flip.
        /// </summary>
        ISetableSmartHandler<bool> YFlip { get; }

        /// <summary>
        /// Gets if the quicksi wheel position is to 
        /// be added to the FWHM file.
        /// </summary>
        ISetableSmartHandler<bool> AddQToFWHM { get; }
        
        /// <summary>
        /// Gets if to show tool tips.
        /// </summary>
        ISetableSmartHandler<bool> ShowToolTips { get; }

        /// <summary>
        /// Gets if to calculate image movement.
        /// </summary>
        ISetableSmartHandler<bool> CalcImageMovement { get; }

        /// <summary>
        /// Gets if to automatically reset stack.
        /// </summary>
        ISetableSmartHandler<bool> AutoResetStack { get; }

        /// <summary>
        /// Gets if to use the orig colour of pixels for colour balance.
        /// </summary>
        ISetableSmartHandler<bool> UseOrigCB { get; }

        /// <summary>
        /// Gets the zoom speed setting.
        /// </summary>
        ISetableSmartHandler<ZoomSpeed> ZoomSpeed { get; }

        /// <summary>
        /// Gets the showing cross-hairs setting.
        /// </summary>
        ISetableSmartHandler<CrosshairMode> ShowCrossHairs { get; }

        /// <summary>
        /// Gets if the fine histogram control is to be used.
        /// </summary>
        ISetableSmartHandler<bool> FineHistControl { get; }

        /// <summary>
        /// Gets if to limit fixedDispatcherTimer for long exposures.
        /// </summary>
        ISetableSmartHandler<bool> LongExposure { get; }

        /// <summary>
        /// Gets if the windows taskbar visibility.
        /// </summary>
        ISetableSmartHandler<bool> ShowWinTaskbar { get; }

        /// <summary>
        /// Gets if the FITS settings are shown.
        /// </summary>
        ISetableSmartHandler<bool> ShowFITSSettings { get; }

        /// <summary>
        /// Gets if to show updating.
        /// </summary>
        ISetableSmartHandler<bool> ShowUpdating { get; }

        /// <summary>
        /// Gets if the fast display is used.
        /// </summary>
        ISetableSmartHandler<bool> UseFastDisplay { get; }

        /// <summary>
        /// Gets the binning mode to be used for colour images on
        /// devices that support it.
        /// </summary>
        ISetableSmartHandler<BinningMode> ColourBinMode { get; }

        /// <summary>
        /// Gets if the text displaying the image type is shown.
        /// </summary>
        ISetableSmartHandler<bool> ShowColourType { get; }

        /// <summary>
        /// Gets the reset all settings action.
        /// </summary>
        ISmartAction ResetAllSettings { get; }
    }
}
