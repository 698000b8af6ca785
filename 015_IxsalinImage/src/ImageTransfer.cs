/*
 * Passes images from one caller to another through two sets of buffers under a lock. Set records
 * the details and type, loads the pixels into the set-side editors, and drops any image already
 * built for readers. Get builds an image on the get-side editors from the set side only on its
 * first call after a Set, then returns that same object. Its isNew flag tells the caller whether
 * it got a fresh image. RawImageTransfer does the same for a raw image with binning info, and
 * IxsalinMemoryMappedFileTransfer does it for a memory-mapped file.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ImageTransfer
    {
        private ImageType setType;
        private ImageDetails setDetails;
        private IPixelListEditor setRed;
        private IPixelListEditor setGreen;
        private IPixelListEditor setBlue;

        /// <summary>
        /// This is null whenever a Set has happened since the last Get, which is what makes the
        /// next Get rebuild.
        /// </summary>
        private IImage getImage;
        private IPixelListEditor getRed;
        private IPixelListEditor getGreen;
        private IPixelListEditor getBlue;

        private object padlock;

        public ImageTransfer(IIxsalinMemoryMappedFileFactory mmfFactory = null)
        {
            setDetails = null;
            setRed = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageTransfer-SetRed");
            setGreen = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageTransfer-SetGreen");
            setBlue = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageTransfer-SetBlue");

            getImage = null;
            getRed = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageTransfer-GetRed");
            getGreen = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageTransfer-GetGreen");
            getBlue = PixelListEditor.GetPixelListEditor(mmfFactory, "ImageTransfer-GetBlue");

            padlock = new object();
        }

        public void Set(IImage image)
        {
            lock (padlock)
            {
                // Cleared first, so even a null Set stops readers getting the old image.
                getImage = null;

                if (image == null)
                {
                    setDetails = null;
                    return;
                }

                setDetails = new ImageDetails(image.Details);
                setType = image.Type;

                // Types other than Mono and Colour store their details and type but load no
                // pixels; mono uses only the red buffer.
                switch (setType)
                {
                    case ImageType.Mono:
                        setRed.CopyFrom(image.GetMainPixelList());
                        break;

                    case ImageType.Colour:
                        var col = image as IColourImage;
                        if (col == null) return;

                        setRed.CopyFrom(col.RedPixels);
                        setGreen.CopyFrom(col.GreenPixels);
                        setBlue.CopyFrom(col.BluePixels);
                        break;
                }
            }
        }

        public IImage Get()
        {
            // Convenience overload that discards isNew.
            return Get(out bool dummy);
        }

        /// <summary>
        /// Returns null while nothing is set; because Set(null) already cleared getImage, isNew
        /// comes out false there. The first call after a non-null Set copies the set buffers into
        /// the get buffers and reports isNew true; later calls return the cached object with isNew
        /// false. For a type other than Mono or Colour no image is built, so every call returns
        /// null with isNew true.
        /// </summary>
        public IImage Get(out bool isNew)
        {
            lock (padlock)
            {
                if (setDetails == null)
                {
                    isNew = (getImage != null);
                    getImage = null;
                    return null;
                }

                if (getImage != null)
                {
                    isNew = false;
                    return getImage;
                }

                switch (setType)
                {
                    case ImageType.Mono:
                        // A Set reloads only the set buffers; the get buffers change only on a Get
                        // that rebuilds.
                        getRed.CopyFrom(setRed);
                        getImage = new MonoImage(new ImageDetails(setDetails), getRed);
                        break;

                    case ImageType.Colour:
                        getRed.CopyFrom(setRed);
                        getGreen.CopyFrom(setGreen);
                        getBlue.CopyFrom(setBlue);
                        getImage = new ColourImage(new ImageDetails(setDetails), getRed, getGreen, getBlue);
                        break;
                }

                isNew = true;
                return getImage;
            }
        }
    }



    /// <summary>
    /// The same handoff as ImageTransfer for a single pixel list. The binning info goes into a new
    /// BinningInfo on Set and again into a new one for each image built.
    /// </summary>
    public class RawImageTransfer
    {
        private ImageType setType;
        private ImageDetails setDetails;
        private BinningInfo setBinningInfo;
        private IPixelListEditor setPixels;

        private IRawImage getImage;
        private IPixelListEditor getPixels;

        private object padlock;

        public RawImageTransfer(IIxsalinMemoryMappedFileFactory mmfFactory = null)
        {
            setDetails = null;
            setPixels = PixelListEditor.GetPixelListEditor(mmfFactory, "RawImageTransfer-SetPixels");
            setBinningInfo = null;

            getImage = null;
            getPixels = PixelListEditor.GetPixelListEditor(mmfFactory, "RawImageTransfer-GetPixels");

            padlock = new object();
        }

        public void Set(IRawImage image)
        {
            lock (padlock)
            {
                getImage = null;

                if (image == null)
                {
                    setDetails = null;
                    return;
                }

                setDetails = new ImageDetails(image.Details);
                setType = image.Type;
                setPixels.CopyFrom(image.Pixels);
                setBinningInfo = new BinningInfo(image.BinningInfo);
            }
        }

        public IRawImage Get()
        {
            return Get(out bool dummy);
        }

        /// <summary>
        /// Follows the same rules as ImageTransfer.Get, except that an image is always built once
        /// details are set, whatever the type.
        /// </summary>
        public IRawImage Get(out bool isNew)
        {
            lock (padlock)
            {
                if (setDetails == null)
                {
                    isNew = (getImage != null);
                    getImage = null;
                    return null;
                }

                if (getImage != null)
                {
                    isNew = false;
                    return getImage;
                }

                getPixels.CopyFrom(setPixels);
                getImage = new RawImage(new ImageDetails(setDetails), setType, getPixels, new BinningInfo(setBinningInfo));

                isNew = true;
                return getImage;
            }
        }
    }

    /// <summary>
    /// A handoff for a memory-mapped file: Set loads the given file into the set-side file, and Get
    /// copies it into the get-side file once per Set, returning the same get-side object every
    /// time. There is no null state: before any Set, the first Get still copies the set-side file
    /// and reports isNew true.
    /// </summary>
    public class IxsalinMemoryMappedFileTransfer
    {
        private IIxsalinMemoryMappedFile setFile;
        private bool hasGetfile;

        private IIxsalinMemoryMappedFile getFile;

        private object padlock;

        public IxsalinMemoryMappedFileTransfer(IIxsalinMemoryMappedFileFactory mmfFactory = null)
        {
            hasGetfile = false;
            setFile = mmfFactory.Create("IxsalinMemoryMappedFileTransfer-Set");
            getFile = mmfFactory.Create("IxsalinMemoryMappedFileTransfer-Get");
            padlock = new object();
        }

        public void Set(IIxsalinMemoryMappedFile file)
        {
            lock (padlock)
            {
                hasGetfile = false;
                setFile.CopyFrom(file);
            }
        }

        public IIxsalinMemoryMappedFile Get()
        {
            return Get(out bool dummy);
        }

        public IIxsalinMemoryMappedFile Get(out bool isNew)
        {
            lock (padlock)
            {
                if (hasGetfile)
                {
                    isNew = false;
                    return getFile;
                }

                isNew = true;
                getFile.CopyFrom(setFile);
                hasGetfile = true;
                return getFile;
            }
        }
    }
}
