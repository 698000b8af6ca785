/*
 * Two pixel combine modes; the stacking defaults pick SigmaThrow.
 */
namespace Ixsalin.Core
{
    public enum PixelCombineType
    {
        Mean,
        SigmaThrow
    }
}
