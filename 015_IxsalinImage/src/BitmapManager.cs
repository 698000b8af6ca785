/*
 * Holds one bitmap editor chosen at construction and forwards image updates to it. Each Update
 * returns that same editor, so callers receive one object refreshed in place rather than a new
 * bitmap per image.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class BitmapManager
    {
        #region Engima

        enum ActiveBitmap
        {
            None,
            Mono,
            Colour
        }
        #endregion

        #region Construction
        /// <summary>
        /// WritableBitmap gets an editor from the OS helper backed by the memory-mapped file
        /// factory. Every other bitmap type gets an IxsalinBitmapStandard.
        /// </summary>
        public BitmapManager(BitmapType type, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory, IOSHelperImage osHelper)
        {
            if (type == BitmapType.WritableBitmap)
            {
                bitmap = osHelper.CreateBitmapEditor(memoryMappedFileFactory);
            }
            else
            {
                bitmap = new IxsalinBitmapStandard();
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// The editor is updated in place and returned, so earlier references to it see the new
        /// image too.
        /// </summary>
        public IIxsalinBitmap Update(IImage image)
        {
            bitmap.Update(image);
            return bitmap;
        }

        public IIxsalinBitmap Update(IIxsalinMemoryMappedFile bytesFile,
        ImageType type, IImageDetails imageDetails)
        {
            bitmap.Update(bytesFile, type, imageDetails);
            return bitmap;
        }

        /// <summary>
        /// Exposes the editor's own switch, so changes made through it apply directly to the
        /// wrapped editor.
        /// </summary>
        public ISetableSmartHandler<bool> UseMemoryMappedFile
        {
            get { return bitmap.UseMemoryMappedFile; }
        }
        #endregion

        #region Implementation
        IIxsalinBitmapEditor bitmap;
        #endregion
    }
}
