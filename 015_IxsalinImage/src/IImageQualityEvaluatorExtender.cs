/*
 * Adds an Evaluate overload that times the evaluation under its own performance section and throws
 * away the intermediate star lists, returning only the quality verdict.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public static class IImageQualityEvaluatorExtender
    {
        public static ImageQuality Evaluate(this IImageQualityEvaluator evaluator, IArray<IImageStar> stars)
        {
            return Performance.App.TimeFunction(IxsalinImagePerformanceSections.EvaluatingImage,
                () =>
                    {
                        IImageQualityEvaluatorIntermediateResults results;
                        return evaluator.Evaluate(stars, out results);
                    });
        }
    }
}
