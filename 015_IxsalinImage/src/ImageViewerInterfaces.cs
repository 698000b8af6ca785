/*
 * Three viewer contracts. A custom button has settable content and visibility plus an action. A
 * camera description gives width, height and subframe. The viewer's display settings cover flips,
 * quality, zoom, crosshair, subframe mode, left and right mouse actions, pixel value display and
 * rotation.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IImageViewerButton
    {
        ISetableSmartHandler<object> Content { get; }
        ISetableSmartHandler<bool> IsVisible { get; }

        ISmartAction Action { get; }
    }

    public interface IImageViewerCamera
    {
        ISmartHandler<int> CameraWidth { get; }
        ISmartHandler<int> CameraHeight { get; }

        ISubframe Subframe { get; }
    }

    public interface IImageViewerSettings
    {
        ISetableSmartHandler<bool> XFlip { get; }
        ISetableSmartHandler<bool> YFlip { get; }

        ISetableSmartHandler<ImageQualityType> Quality { get; }

        ISmartRangeDouble ZoomValue { get; }

        ISetableSmartHandler<CrosshairMode> CrosshairMode { get; }

        ISetableSmartHandler<bool> SubFrameMode { get; }

        ISetableSmartHandler<ImageViewerMouseAction> LeftMouseAction { get; }
        ISetableSmartHandler<ImageViewerMouseAction> RightMouseAction { get; }

        ISetableSmartHandler<bool> ShowPixelValue { get; }
        ISetableSmartHandler<RotationDegree> Rotation { get; }
    }
}
