/*
 * Plain holder for image stacking settings with fixed defaults: stacking off, infinite stacking
 * on, a stack limit of 5, sigma-throw pixel combining and an FWHM rejection level of 10.
 * AutoRejectImages and RejectFWHM keep the bool default of false.
 */
using Ixsalin.Core;
using System;
using System.Reflection;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ImageStackingSettingsDetails : SettingsDetailsBase<IImageStackingSettingsDetails>, IImageStackingSettingsDetails
    {
        #region Data

        /// <summary>
        /// The getters hand out these range objects, and no setter replaces them.
        /// </summary>
        private RangeDetails stackLimit;
        private RangeDetails rejectionLevel;

        #endregion

        #region Constructor

        public ImageStackingSettingsDetails()
        {
            this.StackImage = false;
            this.InfiniteStacking = true;
            this.stackLimit = new RangeDetails(5);
            this.PixelCombineType = PixelCombineType.SigmaThrow;
            this.rejectionLevel = new RangeDetails(10);
        }
        #endregion

        #region IImageStackingSettingsDetails Members

        public bool StackImage
        {
            get;
            set;
        }

        public Boolean InfiniteStacking
        {
            get;
            set;
        }

        public IRangeDetails StackLimit
        {
            get
            {
                return stackLimit;
            }
        }

        public PixelCombineType PixelCombineType
        {
            get;
            set;
        }

        public bool AutoRejectImages
        {
            get;
            set;
        }

        public bool RejectFWHM
        {
            get;
            set;
        }

        public IRangeDetails FWHMRejectLevel
        {
            get
            {
                return rejectionLevel;
            }
        }
        #endregion
    }
}
