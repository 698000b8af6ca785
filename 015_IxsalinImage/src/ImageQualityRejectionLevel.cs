/*
 * Rejection levels in rising order, from None as 0 up to High as 3.
 */
namespace Ixsalin.Image
{
    public enum ImageQualityRejectionLevel
    {
        None, 
        Low,
        Medium,
        High
    }
}
