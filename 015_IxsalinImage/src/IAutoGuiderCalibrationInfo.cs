using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// This interface represents the calibration information that an
    /// AutoGuider is going to use for calibration.
    /// </summary>
    public interface IAutoGuiderCalibrationInfo
    {
        /// <summary>
        /// Gets a value indicating if there is calibration information.
        /// </summary>
        ISetableSmartHandler<bool> HasCalibrated { get; }

        /// <summary>
        /// Gets the North-South pulse second X
        /// </summary>
        ISetableSmartHandler<double> NSPulseSecondX { get; }

        /// <summary>
        /// Gets the North-South pulse second Y
        /// </summary>
        ISetableSmartHandler<double> NSPulseSecondY { get; }

        /// <summary>
        /// Gets the West-East pulse second X
        /// </summary>
        ISetableSmartHandler<double> WEPulseSecondX { get; }

        /// <summary>
        /// Gets the West-East pulse second Y
        /// </summary>
        ISetableSmartHandler<double> WEPulseSecondY { get; }

        /// <summary>
        /// Gets the North-South backlash.
        /// </summary>
        ISetableSmartHandler<TimeSpan> NSPulseBacklash { get; }

        /// <summary>
        /// Gets the West-East backlash.
        /// </summary>
        ISetableSmartHandler<TimeSpan> WEPulseBacklash { get; }
    }
}
