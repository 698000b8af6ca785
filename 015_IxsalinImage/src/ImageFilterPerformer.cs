/*
 * Runs one filtering pass on a mono or colour image and wraps the output in an ImageFilterResult.
 * Output goes either into pixel lists that form a new image (CreateImage) or into a memory-mapped
 * byte buffer for display (CreateBytes), which can be reduced to the display width. The mode
 * decides which buffers the constructor allocates and which path the single-argument FilterImage
 * takes. The other two overloads pick their path directly and use buffers from the caller. Buffers
 * are reused across passes, so the next pass writes over the pixels or bytes of an earlier result.
 */
namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;

    public class ImageFilterPerformer
    {
        private ImageFilterPerformerMode mode;
        private ImageFilterMono monoFilter;
        private ImageFilterColour colourFilter;
        private SaturationFilter saturationFilter;

        /// <summary>
        /// Reused output buffers; only the set that matches the mode is allocated, and the other
        /// stays null.
        /// </summary>
        private IPixelListEditor red, green, blue;
        private IIxsalinMemoryMappedFile filterBytes;

        #region Constructors

        /// <summary>
        /// Creates a new ImageFilterPerformer
        /// </summary>
        public ImageFilterPerformer(ImageFilterPerformerMode mode, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory, bool useMemoryMapOnPost)
        {
            this.mode = mode;

            this.monoFilter = new ImageFilterMono();
            this.colourFilter = new ImageFilterColour();
            this.saturationFilter = new SaturationFilter();

            // Any other mode allocates no buffers.
            switch (mode)
            {
                case ImageFilterPerformerMode.CreateImage:
                    // Without memory mapping the lists start empty and SetPixels sizes them on
                    // each pass; with it, each channel gets its own named memory-mapped list.
                    if (useMemoryMapOnPost == false)
                    {
                        this.red = new PixelList(0, 0);
                        this.green = new PixelList(0, 0);
                        this.blue = new PixelList(0, 0);
                    }
                    else
                    {
                        this.red = new MemoryMappedPixelList(memoryMappedFileFactory, "ImageFilterThread-Red");
                        this.green = new MemoryMappedPixelList(memoryMappedFileFactory, "ImageFilterThread-Green");
                        this.blue = new MemoryMappedPixelList(memoryMappedFileFactory, "ImageFilterThread-Blue");
                    }
                    break;
                case ImageFilterPerformerMode.CreateBytes:
                    this.filterBytes = memoryMappedFileFactory.Create("ImageFilterThread-MonoFilterBytes");
                    break;
            }
        }

        #endregion

        public IImageFilterResult FilterImage(IFilterInfo info)
        {
            IPixelStretcherInfo stretchInfo = info.FilterDetails.PixelStretcher;

            IImage image = info.Image;
            // A null image is not treated as an error: the result holds no data and is flagged as
            // new.
            if (image == null)
            {
                return new ImageFilterResult(null, null, null, null, true);
            }

            // The declared Type and the runtime interface must agree; an unknown type or a failed
            // cast falls through to a null result.
            switch (image.Type)
            {
                case ImageType.Mono:
                    IMonoImage mono = image as IMonoImage;
                    if (mono != null)
                    {
                        // Passes this performer's own buffers, so the mode chosen at construction
                        // decides the output.
                        return this.FilterMonoImage(mono, info.FilterDetails, info.IsNewImage, this.red, this.green, this.blue, this.filterBytes);
                    }
                    break;
                case ImageType.Colour:
                    IColourImage colour = image as IColourImage;
                    if (colour != null)
                    {
                        return this.FilterColourImage(colour, info.FilterDetails, info.IsNewImage, this.red, this.green, this.blue, this.filterBytes);
                    }
                    break;
            }

            return null;
        }


        /// <summary>
        /// Takes the image-building path into the caller's lists whatever the mode, and ignores
        /// this performer's buffers.
        /// </summary>
        public IImageFilterResult FilterImage(IFilterInfo info, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue)
        {
            IPixelStretcherInfo stretchInfo = info.FilterDetails.PixelStretcher;

            IImage image = info.Image;
            if (image == null)
            {
                return new ImageFilterResult(null, null, null, null, true);
            }

            switch (image.Type)
            {
                case ImageType.Mono:
                    IMonoImage mono = image as IMonoImage;
                    if (mono != null)
                    {
                        return this.FilterMonoImageCreateImage(mono, info.FilterDetails, info.IsNewImage, red, green, blue);
                    }
                    break;
                case ImageType.Colour:
                    IColourImage colour = image as IColourImage;
                    if (colour != null)
                    {
                        return this.FilterColourImageCreateImage(colour, info.FilterDetails, info.IsNewImage, red, green, blue);
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// Takes the byte path into the caller's buffer whatever the mode; the worker thread calls
        /// this overload with the buffer it later publishes.
        /// </summary>
        public IImageFilterResult FilterImage(IFilterInfo info, IIxsalinMemoryMappedFile filterBytes)
        {
            IPixelStretcherInfo stretchInfo = info.FilterDetails.PixelStretcher;

            IImage image = info.Image;
            if (image == null)
            {
                return new ImageFilterResult(null, null, null, null, true);
            }

            switch (image.Type)
            {
                case ImageType.Mono:
                    IMonoImage mono = image as IMonoImage;
                    if (mono != null)
                    {
                        return this.FilterMonoImageCreateBytes(mono, info.FilterDetails, info.IsNewImage, filterBytes);
                    }
                    break;
                case ImageType.Colour:
                    IColourImage colour = image as IColourImage;
                    if (colour != null)
                    {
                        return this.FilterColourImageCreateBytes(colour, info.FilterDetails, info.IsNewImage, filterBytes);
                    }
                    break;
            }

            return null;
        }

        private IImageFilterResult FilterMonoImage(IMonoImage mono, IImageFilterDetails details, Boolean isNewPreImage, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue, IIxsalinMemoryMappedFile filterBytes)
        {
            ImageDetails detailsClone = new ImageDetails(mono.Details);

            // Mode dispatch for the single-argument overload; an unrecognised mode gives null.
            switch (this.mode)
            {
                case ImageFilterPerformerMode.CreateImage:
                    return this.FilterMonoImageCreateImage(mono, details, isNewPreImage, red, green, blue);
                case ImageFilterPerformerMode.CreateBytes:
                    return this.FilterMonoImageCreateBytes(mono, details, isNewPreImage, filterBytes);
                default:
                    return null;
            }
        }

        private IImageFilterResult FilterMonoImageCreateImage(IMonoImage mono, IImageFilterDetails details, Boolean isNewPreImage, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue)
        {
            ImageDetails detailsClone = new ImageDetails(mono.Details);

            // Mono output uses only the red list; green and blue are left untouched.
            red.SetPixels(mono.Width(), mono.Height());

            this.monoFilter.FilterImage(mono, red, details);
            MonoImage rgbImage = new MonoImage(detailsClone, red, null);

            return new ImageFilterResult(mono, rgbImage, null, detailsClone, isNewPreImage);
        }

        private IImageFilterResult FilterMonoImageCreateBytes(IMonoImage mono, IImageFilterDetails details, Boolean isNewPreImage, IIxsalinMemoryMappedFile filterBytes)
        {
            ImageDetails detailsClone = new ImageDetails(mono.Details);

            // gap is the sampling step: 1 keeps every pixel, and n keeps every n'th pixel of every
            // n'th row.
            int gap = 1;
            if (details.DisplayInfo.UseDisplayInfo.Value)
            {
                double fitWidth = details.DisplayInfo.DisplaySize.Value.Width;
                // A display width of 1 or less leaves gap at 1.
                if (fitWidth > 1)
                {
                    // Truncated source width over display width: 4000 over 1000 gives 4, so a 4000
                    // by 3000 source becomes 1000 by 750.
                    gap = (int)(mono.Details.Width / fitWidth);
                }

                // A source narrower than the display, say 800 over 1000, truncates to 0 and is
                // raised to 1, so output is never enlarged.
                if (gap < 1)
                {
                    gap = 1;
                }

                // The clone, not the source, describes the reduced output and is returned as the
                // result's details.
                detailsClone.Width = mono.Details.Width / gap;
                detailsClone.Height = mono.Details.Height / gap;
            }

            // Sized at one byte per source pixel, whatever the gap.
            filterBytes.SetSize(1 * mono.NmrPixel());

            // The pointer is released as soon as filtering ends.
            using(IBytePointer bytePointer = filterBytes.CreateBytePointer())
            {
                this.monoFilter.FilterImage(mono, bytePointer, details, gap);
            }

            ImageDetails sourceDetails = mono.Details as ImageDetails;
            // Only when no reduction happened, and only if the source details are a concrete
            // ImageDetails, are the clone's width and height written back onto them.
            if (sourceDetails != null && gap == 1)
            {
                sourceDetails.Width = detailsClone.Width;
                sourceDetails.Height = detailsClone.Height;
            }

            return new ImageFilterResult(mono, null, filterBytes, detailsClone, isNewPreImage);
        }

        private IImageFilterResult FilterColourImage(IColourImage colour, IImageFilterDetails details, Boolean isNewPreImage, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue, IIxsalinMemoryMappedFile filterBytes)
        {
            ImageDetails detailsClone = new ImageDetails(colour.Details);

            switch (this.mode)
            {
                case ImageFilterPerformerMode.CreateImage:
                    return this.FilterColourImageCreateImage(colour, details, isNewPreImage, red, green, blue);
                case ImageFilterPerformerMode.CreateBytes:
                    return this.FilterColourImageCreateBytes(colour, details, isNewPreImage, filterBytes);
                default:
                    return null;
            }
        }

        private IImageFilterResult FilterColourImageCreateImage(IColourImage colour, IImageFilterDetails details, Boolean isNewPreImage, IPixelListEditor red, IPixelListEditor green, IPixelListEditor blue)
        {
            ImageDetails detailsClone = new ImageDetails(colour.Details);

            int width = colour.Width();
            int height = colour.Height();
            red.SetPixels(width, height);
            green.SetPixels(width, height);
            blue.SetPixels(width, height);

            // The output image uses the source details and the freshly sized lists; the colour
            // filter fills them and saturation then adjusts them in place.
            ColourImage rgbImage = new ColourImage(colour.Details, red, green, blue);
            this.colourFilter.FilterImage(colour, rgbImage, details);
            // Saturation runs after the colour filter because it works on the filtered channel
            // values.
            this.saturationFilter.SetFrom(details.Saturation);
            this.saturationFilter.ApplyTo(rgbImage);

            return new ImageFilterResult(colour, rgbImage, null, detailsClone, isNewPreImage);
        }

        private IImageFilterResult FilterColourImageCreateBytes(IColourImage colour, IImageFilterDetails details, Boolean isNewPreImage, IIxsalinMemoryMappedFile filterBytes)
        {
            ImageDetails detailsClone = new ImageDetails(colour.Details);

            int pixelCount = colour.NmrPixel();

            int gap = 1;
            if (details.DisplayInfo.UseDisplayInfo.Value)
            {
                double fitWidth = details.DisplayInfo.DisplaySize.Value.Width;
                if (fitWidth > 1)
                {
                    gap = (int)(colour.Details.Width / fitWidth);
                }

                if (gap < 1)
                {
                    gap = 1;
                }

                detailsClone.Width = colour.Details.Width / gap;
                detailsClone.Height = colour.Details.Height / gap;
            }

            // Three bytes per source pixel, for the blue, green and red values.
            filterBytes.SetSize(3 * pixelCount);

            using (IBytePointer bytePointer = filterBytes.CreateBytePointer())
            {
                this.colourFilter.FilterImage(colour, bytePointer, details, gap);
            }

            // A second pointer is opened for saturation, which reworks the bytes the colour filter
            // just wrote, over the full source pixel count.
            using (IBytePointer bytePointer = filterBytes.CreateBytePointer())
            {
                this.saturationFilter.SetFrom(details.Saturation);
                this.saturationFilter.ApplyTo(bytePointer, pixelCount);
            }

            return new ImageFilterResult(colour, null, filterBytes, detailsClone, isNewPreImage);
        }
    }
}
