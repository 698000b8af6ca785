namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;

    /// <summary>
    /// Static class used to perform various actions on images.
    /// </summary>
    public class ImageTools
    {
        /// <summary>
        /// Fires the image handler.
        /// </summary>
        /// <param name="handler">The handler.</param>
        /// <param name="image">The image.</param>
        public static void FireImageHandler(ImageHandler handler, IImage image)
        {
            if (handler == null)
            {
                return;
            }

            try
            {
                handler(image);
            }
            catch (Exception ex)
            {
                CrashReporter.WriteException("FireImageHandler", ex);
            }
        }

        /// <summary>
        /// Fires the image handler.
        /// </summary>
        /// <param name="handler">The handler.</param>
        /// <param name="image">The image.</param>
        public static void FireImageHandler(RawImageHandler handler, IRawImage image)
        {
            if (handler == null)
            {
                return;
            }

            try
            {
                handler(image);
            }
            catch (Exception ex)
            {
                CrashReporter.WriteException("FireRawImageHandler", ex);
            }
        }

        /// <summary>
        /// Fires the image handler.
        /// </summary>
        /// <param name="handler">The handler.</param>
        /// <param name="image">The image.</param>
        public static void FireImageHandler(ImagePlusHandler handler, IImagePlus image)
        {
            if (handler == null)
            {
                return;
            }

            try
            {
                handler(image);
            }
            catch (Exception ex)
            {
                CrashReporter.WriteException("FireImagePlusHandler", ex);
            }
        }
    }
}
