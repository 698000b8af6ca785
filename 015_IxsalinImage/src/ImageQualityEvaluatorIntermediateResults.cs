/*
 * Collects the stars sorted into four categories during quality evaluation. Each Add method
 * appends to its own list, and each property returns that same list, so counts read after
 * evaluation include every star added. All four lists start empty.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class ImageQualityEvaluatorIntermediateResults : IImageQualityEvaluatorIntermediateResults
    {
        #region Constructors

        /// <summary>
        /// Creates a new ImageQualityEvaluatorIntermediateResults
        /// </summary>
        public ImageQualityEvaluatorIntermediateResults()
        {
            this.massiveStars = new SimpleArray<IImageStar>();
            this.regularStars = new SimpleArray<IImageStar>();
            this.irregularStars = new SimpleArray<IImageStar>();
            this.smallStars = new SimpleArray<IImageStar>();
        }

        #endregion

        #region IImageQualityEvaluatorIntermediateResults Members

        public void AddMassiveStar(IImageStar star)
        {
            this.massiveStars.Add(star);
        }

        public void AddRegularStar(IImageStar star)
        {
            this.regularStars.Add(star);
        }

        public void AddIrregularStar(IImageStar star)
        {
            this.irregularStars.Add(star);
        }

        /// <summary>
        /// Small stars have their own list, separate from the three that ImageQualityEvaluator
        /// fills.
        /// </summary>
        public void AddSmallStar(IImageStar star)
        {
            this.smallStars.Add(star);
        }
        #endregion

        #region IImageQualityEvaluatorIntermediateResults Members

        /// <summary>
        /// All four lists are created in the constructor, so the properties never return null.
        /// </summary>
        private SimpleArray<IImageStar> massiveStars;
        private SimpleArray<IImageStar> regularStars;
        private SimpleArray<IImageStar> irregularStars;
        private SimpleArray<IImageStar> smallStars;

        public IArray<IImageStar> MassiveStars { get { return this.massiveStars; } }

        public IArray<IImageStar> RegularStars { get { return this.regularStars; } }

        public IArray<IImageStar> IrregularStars { get { return this.irregularStars; } }

        public IArray<IImageStar> SmallStars { get { return this.smallStars; } }
        #endregion
    }
}
