/*
 * Splits auto-saving into a saver of images and details, and an editor that adds an auto-save
 * switch and a target directory.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IAutoSaver
    {
        void SaveImage(IImageDetails details, IPixelList rawPixels, bool? isColour);
        void SaveDetails();
    }

    public interface IAutoSaverEditor : IAutoSaver
    {
        ISetableSmartHandler<bool> IsAutoSave { get; }
        IIxsalinDirectory Directory { get; }
    }
}
