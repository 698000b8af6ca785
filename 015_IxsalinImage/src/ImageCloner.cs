/*
 * Holds one snapshot of an image and hands out copies of it, under a lock so that setting and
 * cloning do not interleave across threads. SetImage loads the source pixels into the cloner's own
 * pixel lists and wraps them in a new mono or colour image. CloneImage loads that snapshot's
 * pixels into editors the caller supplies and builds the new image on them. A null source, a
 * Colour type that is not an IColourImage, or any other image type leaves nothing stored, and
 * CloneImage then returns null.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    class ImageCloner : IImageCloner
    {
        private IImage image;

        /// <summary>
        /// p1 holds mono or red pixels, p2 and p3 green and blue. They are reloaded in place on
        /// every SetImage rather than replaced.
        /// </summary>
        private PixelList p1;
        private PixelList p2;
        private PixelList p3;

        private object padlock;

        public ImageCloner()
        {
            image = null;
            padlock = new object();
            p1 = new PixelList();
            p2 = new PixelList();
            p3 = new PixelList();
        }

        public void SetImage(IImage value)
        {
            lock (padlock)
            {
                if (value == null)
                {
                    image = null;
                    return;
                }

                switch (value.Type)
                {
                    case ImageType.Mono:
                        p1.CopyFrom(value.GetMainPixelList());
                        image = new MonoImage(new ImageDetails(value.Details), p1);
                        break;

                    case ImageType.Colour:
                        var col = value as IColourImage;
                        if (col == null)
                        {
                            image = null;
                            return;
                        }

                        p1.CopyFrom(col.RedPixels);
                        p2.CopyFrom(col.GreenPixels);
                        p3.CopyFrom(col.BluePixels);
                        image = new ColourImage(new ImageDetails(value.Details), p1, p2, p3);
                        break;

                    default:
                        image = null;
                        break;
                }
            }
        }

        /// <summary>
        /// A mono image uses only one; two and three are left untouched.
        /// </summary>
        public IImage CloneImage(IPixelListEditor one, IPixelListEditor two, IPixelListEditor three)
        {
            IImage result;
            lock (padlock)
            {
                if (image == null) return null;

                switch (image.Type)
                {
                    case ImageType.Mono:
                        one.CopyFrom(image.GetMainPixelList());
                        result = new MonoImage(new ImageDetails(image.Details), one);
                        break;

                    case ImageType.Colour:
                        var col = image as IColourImage;
                        if (col == null) return null;

                        one.CopyFrom(col.RedPixels);
                        two.CopyFrom(col.GreenPixels);
                        three.CopyFrom(col.BluePixels);
                        result = new ColourImage(new ImageDetails(image.Details), one, two, three);
                        break;

                    default:
                        result = null;
                        break;
                }
            }
            return result;
        }
    }
}
