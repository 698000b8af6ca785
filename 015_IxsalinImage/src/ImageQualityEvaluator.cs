/*
 * Rates an image as good or bad from the shape and number of its detected stars, and
 * RejectionLevel sets how strict the final ratio test is. Stars are sorted by radius and shape
 * into massive, regular and irregular lists in the intermediate results returned through the out
 * parameter. A level below 1, including the default of 0, skips every check.
 */
namespace Ixsalin.Image
{
    using System;
    using Ixsalin.Core;

    public class ImageQualityEvaluator : IImageQualityEvaluator
    {
        /// <summary>
        /// A star whose radius exceeds MassiveStarRadius counts as massive.
        /// </summary>
        public const double MassiveStarRadius = 100;
        public const double RegularStarRadius = 5;

        private Double rejectionLevel;
        #region Constructors

        /// <summary>
        /// Creates a new ImageQualityEvaluator
        /// </summary>
        public ImageQualityEvaluator()
        {
            this.rejectionLevel = 0.0;
        }

        #endregion

        #region IImageQualityEvaluator Members

        public ImageQuality Evaluate(IArray<IImageStar> stars, out IImageQualityEvaluatorIntermediateResults results)
        {
            ImageQualityEvaluatorIntermediateResults intermediateResults = new ImageQualityEvaluatorIntermediateResults();
            results = intermediateResults;

            // In this case the intermediate results are returned empty.
            if (this.rejectionLevel < 1)
            {
                return ImageQuality.Good;
            }

            foreach (IImageStar star in stars)
            {
                // Stars with a radius of 2.5 or less go into no list.
                if (star.Radius > MassiveStarRadius)
                {
                    intermediateResults.AddMassiveStar(star);
                }
                else if (star.Radius > 2.5)
                {
                    // A horizontal extent over 3 makes the star irregular before any shape ratio
                    // is checked.
                    if ((star.XEnd - star.XStart) > 3)
                    {
                        intermediateResults.AddIrregularStar(star);
                    }
                    else
                    {
                        // The ratio is the smaller side over the larger, so it lies between 0 and
                        // 1; above 0.6 the star is round enough to count as regular.
                        double ratio = 1;
                        if (star.Width < star.Height)
                        {
                            ratio = star.Width / star.Height;
                        }
                        else
                        {
                            ratio = star.Height / star.Width;
                        }

                        if (ratio > 0.6)
                        {
                            intermediateResults.AddRegularStar(star);
                        }
                        else
                        {
                            intermediateResults.AddIrregularStar(star);
                        }
                    }
                }
            }

            // Four or more massive stars, or fewer than five regular stars, make the image bad.
            if (intermediateResults.MassiveStars.Count > 3)
            {
                return ImageQuality.Bad;
            }

            if (intermediateResults.RegularStars.Count < 5)
            {
                return ImageQuality.Bad;
            }

            double totalStar = intermediateResults.RegularStars.Count + intermediateResults.IrregularStars.Count;
            // The regular share must reach 0.008 times the level: at level 10 the floor is 0.08,
            // so 5 regular and 60 irregular stars (about 0.077) fail. totalStar is a double, so
            // the division is not truncated, and it cannot be zero because at least five regular
            // stars passed the check above.
            if ((intermediateResults.RegularStars.Count / totalStar) < (0.008 * this.rejectionLevel))
            {
                return ImageQuality.Bad;
            }

            return ImageQuality.Good;
        }

        public double RejectionLevel
        {
            get
            {
                return this.rejectionLevel;
            }
            set
            {
                this.rejectionLevel = value;
            }
        }
        #endregion
    }
}
