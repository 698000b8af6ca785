/*
 * Extension methods turn an IRawImage into a displayable IImage or write it to a FITS file. Each
 * CreateImage overload switches on the raw image's Type. Mono frames become a MonoImage with an
 * optional hot pixel remover, colour frames go to a debayer, and any other type yields null. The
 * three CreateImage overloads run inside a performance timer under the Debayer section.
 * CreateImageAsIs and CreateMonoImage are not timed.
 */
namespace Ixsalin.Image
{
    using System;

    using Ixsalin.Core;

    public static class IRawImageExtender
    {
        /// <summary>
        /// Colour frames go to ColourImage with the given debayer. Both helpers default to null and
        /// are passed on as they are.
        /// </summary>
        public static IImage CreateImage(this IRawImage rawImage, IHotPixelRemoverMono monoHotPixelRemover = null, IDebayer debayer = null)
        {
            return Performance.App.TimeFunction<IImage>(IxsalinImagePerformanceSections.Debayer, () =>
            {
                switch (rawImage.Type)
                {
                    case ImageType.Mono:
                        return new MonoImage(rawImage.Details, rawImage.Pixels, monoHotPixelRemover);
                    case ImageType.Colour:
                        return new ColourImage(rawImage.Details, rawImage.Pixels, debayer);
                    default:
                        return null;
                }
            });
        }

        /// <summary>
        /// Here the IDebayer2 builds the colour image itself from the details, the pixels and the
        /// three pixel list editors. It must be non-null for colour frames. Mono frames ignore both
        /// the debayer and the editors.
        /// </summary>
        public static IImage CreateImage(this IRawImage rawImage, IHotPixelRemoverMono monoHotPixelRemover, IDebayer2 debayer, IPixelListEditor p1, IPixelListEditor p2, IPixelListEditor p3)
        {
            return Performance.App.TimeFunction<IImage>(IxsalinImagePerformanceSections.Debayer, () =>
            {
                switch (rawImage.Type)
                {
                    case ImageType.Mono:
                        return new MonoImage(rawImage.Details, rawImage.Pixels, monoHotPixelRemover);
                    case ImageType.Colour:
                        return debayer.CreateImage(rawImage.Details, rawImage.Pixels, p1, p2, p3);
                    default:
                        return null;
                }
            });
        }

        /// <summary>
        /// Works like the IDebayer2 overload, but also passes the raw image's BinningInfo to the
        /// debayer.
        /// </summary>
        public static IImage CreateImage(this IRawImage rawImage, IHotPixelRemoverMono monoHotPixelRemover, IDebayer3 debayer, IPixelListEditor p1, IPixelListEditor p2, IPixelListEditor p3)
        {
            return Performance.App.TimeFunction<IImage>(IxsalinImagePerformanceSections.Debayer, () =>
            {
                switch (rawImage.Type)
                {
                    case ImageType.Mono:
                        return new MonoImage(rawImage.Details, rawImage.Pixels, monoHotPixelRemover);
                    case ImageType.Colour:
                        return debayer.CreateImage(rawImage.Details, rawImage.BinningInfo, rawImage.Pixels, p1, p2, p3);
                    default:
                        return null;
                }
            });
        }

        /// <summary>
        /// Builds an image with HotPixelRemoversMono.None and Debayer.Empty, so no hot pixel
        /// removal is applied.
        /// </summary>
        public static IImage CreateImageAsIs(this IRawImage rawImage)
        {
            switch (rawImage.Type)
            {
                case ImageType.Mono:
                    return new MonoImage(rawImage.Details, rawImage.Pixels, HotPixelRemoversMono.None);
                case ImageType.Colour:
                    return new ColourImage(rawImage.Details, rawImage.Pixels, Debayer.Empty);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Treats the pixels as mono whatever the raw image's Type is.
        /// </summary>
        public static IImage CreateMonoImage(this IRawImage rawImage, IHotPixelRemoverMono monoHotPixelRemover = null)
        {
            return new MonoImage(rawImage.Details, rawImage.Pixels, monoHotPixelRemover);
        }

        /// <summary>
        /// The header records whether the frame is colour and whether it is 8-bit. The same is8Bit
        /// flag is passed to the saver.
        /// </summary>
        public static void SaveFITS(this IRawImage rawImage, string path, bool is8Bit = false)
        {
            FITSHeader fitsHeader = new FITSHeader(rawImage.Details, rawImage.Type == ImageType.Colour, is8Bit);

            FITSSaverAction.App.Save(rawImage.Pixels, path, fitsHeader, is8Bit);
        }
    }
}
