/*
 * Settings front end for an IAstroImageStacker. Each property reads from and writes to the
 * stacker's own settings handlers, and every write raises Updated. The stack limit and FWHM
 * rejection level are exposed as range controls that push changes straight back to the stacker.
 */
using Ixsalin.Core;
using System;
using System.Reflection;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ImageStackingSettings : SettingsBase<IImageStackingSettingsDetails>, IImageStackingSettings
    {

        #region Data

        /// <summary>
        /// Upper end passed to the stack limit control.
        /// </summary>
        public const Int32 StackLimitMaxDefault = 10;

        /// <summary>
        /// Choices offered for the FWHM rejection level, shared by all instances.
        /// </summary>
        private static IArray<Double> FWHMRejectionValues;

        private IAstroImageStacker imageStacker;
        private RangeValueControlLinearMinMax stackLimit;
        private RangeValueControlSetValues fwhmRejectionLevel;

        #endregion

        #region Constructor

        /// <summary>
        /// Fills the list with values in steps of 0.1 below 10, then with 10.5 to 20 in steps of
        /// 0.5 (20 values).
        /// </summary>
        static ImageStackingSettings()
        {
            SimpleArray<Double> values = new SimpleArray<Double>();
            for (Double v = 0.1; v < 10; v += 0.1)
            {
                // Protect against accuracy of double type...
                values.Add(0.1 * (Equation.ClosestInt(10 * v)), true);
            }
            // Sums of 0.5 are exact in binary, so this loop needs no rounding.
            for (Double v = 10.5; v <= 20; v += 0.5)
            {
                values.Add(v, true);
            }
            FWHMRejectionValues = values;
        }

        public ImageStackingSettings(IAstroImageStacker imageStacker)
        {
            this.imageStacker = imageStacker;
            // The stack limit control is built from 0, StackLimitMaxDefault and 1 together with
            // the stacker's current limit, and writes back into that same handler through an int
            // setter. The rejection control picks from FWHMRejectionValues and routes changes
            // through AssertRejection.
            this.stackLimit = new RangeValueControlLinearMinMax(0, ImageStackingSettings.StackLimitMaxDefault, 1, imageStacker.StackLimit.Value.Value, RangeValueSetter.CreateInt(imageStacker.StackLimit.Value), null);
            this.fwhmRejectionLevel = new RangeValueControlSetValues(ImageStackingSettings.FWHMRejectionValues, 10, RangeValueSetter.CreateDouble(AssertRejection), null);
        }
        #endregion

        #region Public

        public void ResetStacking()
        {
            this.imageStacker.ResetStacking.Perform();
        }

        /// <summary>
        /// Stores the chosen level on the stacker, raises Updated and always reports the value as
        /// accepted.
        /// </summary>
        private Boolean AssertRejection(double value)
        {
            this.imageStacker.FWHMRejectionLevel.Value.Value = value;
            FireUpdated();
            return true;
        }

        #endregion

        #region IImageStackingSettings Members

        public bool StackImage
        {
            get
            {
                return imageStacker.StackImage.Value;
            }
            set
            {
                imageStacker.StackImage.Value = value;
                this.FireUpdated();
            }
        }

        public Boolean InfiniteStacking
        {
            get
            {
                return imageStacker.InfiniteStacking.Value;
            }
            set
            {
                imageStacker.InfiniteStacking.Value = value;
                this.FireUpdated();
            }
        }

        public PixelCombineType PixelCombineType
        {
            get
            {
                return imageStacker.PixelCombineType.Value;
            }
            set
            {
                imageStacker.PixelCombineType.Value = value;
                this.FireUpdated();
            }
        }

        public bool RejectFWHM
        {
            get
            {
                return imageStacker.RejectFWHM.Value;
            }
            set
            {
                imageStacker.RejectFWHM.Value = value;
                this.FireUpdated();
            }
        }

        public IRangeValueControl StackLimit
        {
            get
            {
                return stackLimit;
            }
        }
        /// <summary>
        /// These explicit implementations give the details interface the same control objects, as
        /// IRangeDetails.
        /// </summary>
        IRangeDetails IImageStackingSettingsDetails.StackLimit
        {
            get
            {
                return stackLimit;
            }
        }

        public IRangeValueControl FWHMRejectLevel
        {
            get
            {
                return fwhmRejectionLevel;
            }
        }

        IRangeDetails IImageStackingSettingsDetails.FWHMRejectLevel
        {
            get
            {
                return fwhmRejectionLevel;
            }
        }
        #endregion

    }
}
