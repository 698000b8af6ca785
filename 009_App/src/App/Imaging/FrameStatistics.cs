/*
 * Immutable records of per-frame measurements. FrameStatistics keeps a point, an offset, a scale,
 * a weight and minimum and maximum values. FwhmResult pairs a FWHM value with a flag telling
 * whether it is valid. Every value is set in a constructor and read only through getters.
 */
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;

namespace App.Imaging
{
    public class FrameStatistics : IFrameStatistics
    {
        private Vector2 point;

        private double offset;

        private double scale;

        private double weight;

        private double minimum;

        private double maximum;

        /// <summary>
        /// The parameter order is point, offset, scale, weight, minimum, maximum, and positional
        /// callers must keep it.
        /// </summary>
        public FrameStatistics(Vector2 point, double offset, double scale, double weight, double minimum, double maximum)
        {
            this.point = point;
            this.weight = weight;
            this.offset = offset;
            this.scale = scale;
            this.minimum = minimum;
            this.maximum = maximum;
        }

        /// <summary>
        /// Builds the Vector2 from separate X and Y values and chains to the main constructor.
        /// </summary>
        public FrameStatistics(double pointX, double pointY, double offset, double scale, double weight, double minimum, double maximum)
            : this(new Vector2(pointX, pointY), offset, scale, weight, minimum, maximum)
        {
        }

        public override string ToString()
        {
            // Formats X, Y, weight, offset and scale, in that order, through a resource format
            // string; minimum and maximum are left out.
            string output = string.Format(EncodedResources.GetString(4210), this.point.X, this.point.Y, this.weight, this.offset, this.scale);
            return output;
        }

        public Vector2 Point
        {
            get
            {
                return this.point;
            }
        }

        public double Weight
        {
            get
            {
                return this.weight;
            }
        }

        public double Offset
        {
            get
            {
                return this.offset;
            }
        }

        public double Scale
        {
            get
            {
                return this.scale;
            }
        }

        public double Minimum
        {
            get
            {
                return this.minimum;
            }
        }

        public double Maximum
        {
            get
            {
                return this.maximum;
            }
        }
    }

    public class FwhmResult : IFwhmResult
    {
        /// <summary>
        /// The value is stored as given even when isValid is false, so readers should check IsValid
        /// before using FWHM.
        /// </summary>
        public FwhmResult(double value, bool isValid)
        {
            this.FWHM = value;
            this.IsValid = isValid;
        }

        public bool IsValid
        {
            get;
            private set;
        }

        public double FWHM
        {
            get;
            private set;
        }
    }
}
