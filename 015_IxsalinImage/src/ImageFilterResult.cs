/*
 * Carries the outcome of one filtering pass: the source image, an optional output image, an
 * optional byte buffer with the details that describe it, and whether the source image was new.
 * The parameterless constructor leaves every reference null and the flag false, and every property
 * can be reassigned later.
 */
namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;

    public class ImageFilterResult : IImageFilterResult
    {
        #region Constructors

        /// <summary>
        /// Creates a new ImageFilterResult
        /// </summary>
        public ImageFilterResult()
        {
            this.PreFilter = null;
            this.PostFilter = null;
            this.MMF = null;
            this.MMFDetails = null;
            this.IsNewPreImage = false;
        }

        /// <summary>
        /// Creates a new ImageFilterResult
        /// </summary>
        public ImageFilterResult(IImage preFilter, IImage postImage, IIxsalinMemoryMappedFile mmf, IImageDetails mmfDetails, Boolean isNewPreImage)
        {
            this.PreFilter = preFilter;
            this.PostFilter = postImage;
            this.MMF = mmf;
            this.MMFDetails = mmfDetails;
            this.IsNewPreImage = isNewPreImage;
        }

        #endregion

        #region IImageFilterResult Members

        public IImage PreFilter { get; set; }

        public IImage PostFilter { get; set; }

        public IIxsalinMemoryMappedFile MMF { get; set; }

        /// <summary>
        /// Describes the layout of the byte buffer, which is smaller than the source when the
        /// output was reduced to the display width.
        /// </summary>
        public IImageDetails MMFDetails { get; set; }

        public Boolean IsNewPreImage { get; set; }

        #endregion
    }
}
