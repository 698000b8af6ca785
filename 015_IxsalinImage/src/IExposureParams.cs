/*
 * Defines two forms of exposure parameters: plain exposure time and bin factors, and an observable
 * form that adds ranged values, binning mode, subframe, colour mode, gain, offset, filter and
 * temperatures.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IExposureParams
    {
        TimeSpan ExposureTime { get; }
        int XBin { get; }
        int YBin { get; }
    }

    public interface IExposureParams2
    {
        ISmartRangeTimeSpan ExposureTime { get; }

        ISetableSmartHandler<BinningMode> BinningMode { get; }

        ISmartRangeInt XBin { get; }
        ISmartRangeInt YBin { get; }

        ISubframe Subframe { get; }

        ISetableSmartHandler<CameraColourMode> ColourMode { get; }

        /// <summary>
        /// Gain and offset are read-only here, while filter and both temperatures are settable
        /// nullable handlers.
        /// </summary>
        ISmartHandler<ushort?> Gain { get; }
        ISmartHandler<ushort?> Offset { get; }

        ISetableSmartHandler<ushort?> Filter { get; }

        ISetableSmartHandler<double?> SetTemp { get; }
        ISetableSmartHandler<double?> CCDTemp { get; }
    }
}
