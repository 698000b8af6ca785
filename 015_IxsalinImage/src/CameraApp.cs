using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A camera app that handles the drawn image as well as being a valid camera app.
    /// </summary>
    public class CameraApp : SimpleCameraApp
    {
        private readonly ImageFilter imageFilter;
        private readonly IImageSettings imageSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraApp"/> class.
        /// </summary>
        /// <param name="appName">Name of the application.</param>
        /// <param name="appType">The application type.</param>
        /// <param name="timing">The timing.</param>
        /// <param name="osHelper">The OS helper that creates the bitmaps.</param>
        /// <param name="artemisDLL">The artemis DLL.</param>
        protected CameraApp(string appName, IxsalinApplicationType appType, ITimingHelper timing, IOSHelperImage osHelper, IArtemisDLL artemisDLL = null)
            : base(appName, appType, timing, artemisDLL)
        {
            // create the image + filter handler
            this.imageFilter = base.AddChild(new ImageFilter(timing, osHelper, null, base.MemoryMappedFileFactory, BitmapType.WritableBitmap));
            this.imageSettings = new ImageSettings(this.imageFilter.Filters);
            this.imageSettings.AutoRange.Value = true;
            this.imageSettings.AutoRangeType.Value = AutoRangeCalculatorType.Medium;

            // link up listeners
            base.AddListen<IRawImage>(base.ActiveCamera.ImageGenerated, this.OnImageGenerated);
        }

        /// <summary>
        /// Called when [image generated].
        /// </summary>
        /// <param name="image">The image.</param>
        private void OnImageGenerated(IRawImage image)
        {
            this.imageFilter.Update(this.CreateImage(image));
        }

        /// <summary>
        /// Creates the image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>The image.</returns>
        protected virtual IImage CreateImage(IRawImage image)
        {
            return image.CreateImage();
        }

        /// <summary>
        /// Gets the image filter.
        /// </summary>
        /// <value>The image filter.</value>
        public IImageFilter ImageFilter { get { return this.imageFilter; } }
        /// <summary>
        /// Gets the image settings.
        /// </summary>
        /// <value>The image settings.</value>
        public IImageSettings ImageSettings { get { return this.imageSettings; } }
    }
}
