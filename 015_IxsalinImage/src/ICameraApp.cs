/*
 * Combines the simple, active-camera, standard-app and camera-selector roles, and adds image
 * filter, settings, histogram, saver and viewer components.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraApp : ISimpleCameraApp, IActiveCameraApp, IStandardApp, ICameraSelector
    {
        IImageFilter ImageFilter { get; }
        IImageSettings ImageSettings { get; }
        IImageHistogram ImageHistogram { get; }
        IImageSaver ImageSaver { get; }
        IImageViewer ImageViewer { get; }
    }
}
