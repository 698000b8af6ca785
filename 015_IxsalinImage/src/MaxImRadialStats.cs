using System;

namespace Ixsalin.Image
{
    /// <summary>
    /// Radial statistics round a point: the pixels within a central circle and the pixels in an annulus
    /// outside it (beyond a gap), as used to compare a star with its background.
    /// </summary>
    public class MaxImRadialStats : IMaxImRadialStats
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxImRadialStats"/> class.
        /// </summary>
        /// <param name="centralAverage">The mean of the central circle.</param>
        /// <param name="centralSD">The standard deviation of the central circle.</param>
        /// <param name="annulusAverage">The mean of the annulus.</param>
        /// <param name="annulusSD">The standard deviation of the annulus.</param>
        public MaxImRadialStats(Double centralAverage, Double centralSD, Double annulusAverage, Double annulusSD)
        {
            this.CentralAverage = centralAverage;
            this.CentralSD = centralSD;
            this.AnnulusAverage = annulusAverage;
            this.AnnulusSD = annulusSD;
        }

        public Double CentralAverage { get; private set; }

        public Double CentralSD { get; private set; }

        public Double AnnulusAverage { get; private set; }

        public Double AnnulusSD { get; private set; }

        public override string ToString()
        {
            return string.Format("Central: {0:f2} ({1:f2})  Annulus: {2:f2} ({3:f2})", CentralAverage, CentralSD, AnnulusAverage, AnnulusSD);
        }
    }
}
