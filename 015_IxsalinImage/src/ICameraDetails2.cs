/*
 * Publishes a camera's identity and sensor description as observable handlers: name, serial,
 * protocol, pixel counts and sizes, flags, descriptive strings, colour type, Bayer offsets, and
 * the ArtemisDLL.NET camera family and sensor name.
 */
using System;
using System.Reflection;
using Ixsalin.Core;
using ArtemisDLL.NET;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude=true, Feature="renaming")]
    public interface ICameraDetails2
    {
        ISmartHandler<String> Name { get; }
        ISmartHandler<String> SerialNumber { get; }
        ISmartHandler<int> Protocol { get; }
        ISmartHandler<int> NmrPixelsX { get; }
        ISmartHandler<int> NmrPixelsY { get; }
        ISmartHandler<double> PixelMicronsX { get; }
        ISmartHandler<double> PixelMicronsY { get; }
        ISmartHandler<int> CCDFlags { get; }
        ISmartHandler<int> Cameraflags { get; }
        ISmartHandler<String> Description { get; }
        ISmartHandler<String> Manufacturer { get; }
        ISmartHandler<CameraColourType> ColourType { get; }
        /// <summary>
        /// These Bayer offsets pair with the x and y Bayer offsets that IDebayer.Perform takes when
        /// it splits raw pixels into colour channels.
        /// </summary>
        ISmartHandler<int> BayerOffsetX { get; }
        ISmartHandler<int> BayerOffsetY { get; }
        ISmartHandler<ArtemisCameraFamily> CameraFamily { get; }
        ISmartHandler<ArtemisSensorName> SensorName { get; }
    }
}
