using System;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Represents the setting for an auto focuser.
    /// </summary>
    public interface IAutoFocusSettings
    {
        /// <summary>
        /// Gets the exposure time.
        /// </summary>
        ISmartRangeTimeSpan ExposureTime { get; }

        /// <summary>
        /// Gets the binning.
        /// </summary>
        ISmartRangeInt Binning { get; }

        /// <summary>
        /// Gets the central focus position.
        /// </summary>
        ISmartHandler<int> CentralPosition { get; }

        /// <summary>
        /// Gets the range.
        /// </summary>
        ISmartRangeInt Range { get; }

        /// <summary>
        /// Gets the nmr position.
        /// </summary>
        ISmartRangeInt NmrPosition { get; }

        /// <summary>
        /// Gets the HFR.
        /// </summary>
        ISmartHandler<double> HFR { get; }

        /// <summary>
        /// Gets the type of focus measurement used.
        /// </summary>
        ISetableSmartHandler<AutoFocusType> AutoFocusType { get; }

        /// <summary>
        /// Gets the manual focus FWHM.
        /// </summary>
        ISmartHandler<double> ManualFocusFWHM { get; }
    }

    /// <summary>
    /// Represents a FWHM auto focuser.
    /// </summary>
    public interface IAutoFocuser : IAutoFocusSettings
    {
        /// <summary>
        /// Gets the toggle to start and stop full image mode.
        /// </summary>
        ISmartToggle TakeFullImageStartStop { get; }

        /// <summary>
        /// Gets the toggle to start and stop the auto focus process.
        /// </summary>
        ISmartToggle AutoFocusStartStop { get; }

        /// <summary>
        /// Gets the progress of the auto focuse process.
        /// </summary>
        IProgress AutoFocusProgress { get; }

        /// <summary>
        /// Gets the collection of points for V curve.
        /// </summary>
        IArray<IFocusVCurveInfo> FocusVCurvePoints { get; }

        /// <summary>
        /// Gets the result of the V curve.
        /// </summary>
        IFocusVCurveParams VCurveResult { get; }
    }
}
