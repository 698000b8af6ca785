using System;

using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Represents an automatic auto guider src.
    /// </summary>
    public interface IAutoGuider : IAutoGuiderSettings
    {
        /// <summary>
        /// Gets the toggle to start and stop full image mode.
        /// </summary>
        ISmartToggle TakeFullImageStartStop { get; }

        /// <summary>
        /// Gets the toggle to start and stop the calibration.
        /// </summary>
        ISmartToggle CalibrateStartStop { get; }

        /// <summary>
        /// Gets the toggle to start and stop the actual auto guide process.
        /// </summary>
        ISmartToggle AutoGuideStartStop { get; }

        /// <summary>
        /// Gets the progress of the guide camera calibration.
        /// </summary>
        IProgress CalibrationProgress { get; }

        /// <summary>
        /// Gets the pulse generator for the auto guide camera.
        /// </summary>
        IAutoGuiderPulser Pulser { get; }

        /// <summary>
        /// Gets the model of the relationship between the auto guide camera,
        /// and the pulses it is sending.
        /// </summary>
        IAutoGuiderCalibrationInfo CalibrationInfo { get; }

        /// <summary>
        /// Gets the auto-guiding data in the North-South plane.
        /// </summary>
        IDataSet AutoGuideDataNS { get; }

        /// <summary>
        /// Gets the auto-guiding data in the West-East plane.
        /// </summary>
        IDataSet AutoGuideDataWE { get; }
    }
}
