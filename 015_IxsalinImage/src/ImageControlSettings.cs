/*
 * Holds the image view controls: horizontal and vertical flip, quality type, zoom, crosshair mode
 * and sub-frame mode. Each control is a settable handler created once in the constructor, and its
 * setter is private, so callers change values through the handler and never replace it.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class ImageControlSettings : IImageControlSettings
    {
        #region Constructors

        /// <summary>
        /// Creates a new ImageControlSettings
        /// </summary>
        public ImageControlSettings()
        {
            // Defaults are no flips, RawPixels quality, a zoom of 1.3, no crosshair and sub-frame
            // mode off.
            this.XFlip = new SmartHandler<bool>(false);
            this.YFlip = new SmartHandler<bool>(false);
            this.Quality = new SmartHandler<ImageQualityType>(ImageQualityType.RawPixels);
            this.ZoomValue = new SmartHandler<double>(1.3);
            this.CrosshairMode = new SmartHandler<Ixsalin.Image.CrosshairMode>(Ixsalin.Image.CrosshairMode.None);
            this.SubFrameMode = new SmartHandler<bool>(false);
        }

        #endregion

        #region Properties

        public ISetableSmartHandler<bool> XFlip
        {
            get;
            private set;
        }

        public ISetableSmartHandler<bool> YFlip
        {
            get;
            private set;
        }

        public ISetableSmartHandler<ImageQualityType> Quality
        {
            get;
            private set;
        }

        public ISetableSmartHandler<double> ZoomValue
        {
            get;
            private set;
        }

        public ISetableSmartHandler<CrosshairMode> CrosshairMode
        {
            get;
            private set;
        }

        public ISetableSmartHandler<bool> SubFrameMode
        {
            get;
            private set;
        }

        #endregion
    }
}
