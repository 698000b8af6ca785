/*
 * Stretcher that can set its auto-range values from an image or reset to defaults.
 */
namespace Ixsalin.Image
{
    public interface IPixelStretcherEditor : IPixelStretcher
    {
        void SetAutoRangeValues(IImage image);

        void ResetToDefaults();
    }
}
