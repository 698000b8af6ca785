/*
 * Defines the first-generation camera view: connection and status as observable handlers, a serial
 * number with fixed sensor details, colour mode, the current exposure parameters, a function that
 * delivers generated raw images, and cooling and guider controls.
 */
using System;
using System.Reflection;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICamera
    {
        ISmartHandler<bool> IsConnected { get; }
        ISmartHandler<CameraStatus> Status { get; }

        //camera details
        String SerialNumber { get; }
        ICameraDetails Details { get; }

        //camera image stuff
        ISmartHandler<CameraColourMode> ColourMode { get; }
        
        IExposureParams ExposureParams { get; }
        ISmartFunction<IRawImage> ImageGenerated { get; }

        //cooling control
        ICoolingControl CoolingControl { get; }

        //guider
        IGuiderControl GuiderControl { get; }
    }

    /// <summary>
    /// Holds sensor geometry, pixel sizes, flags and descriptive strings as plain values rather
    /// than observable handlers.
    /// </summary>
    [Obfuscation(Exclude=true, Feature="renaming")]
    public interface ICameraDetails
    {
        int Protocol { get; }
        int NmrPixelsX { get; }
        int NmrPixelsY { get; }
        double PixelMicronsX { get; }
        double PixelMicronsY { get; }
        int CCDFlags { get; }
        int Cameraflags { get; }
        String Description { get; }
        String Manufacturer { get; }
    }
}
