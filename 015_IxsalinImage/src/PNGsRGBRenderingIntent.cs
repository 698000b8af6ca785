/*
 * The four rendering intents a PNG sRGB byte can name, by value.
 */
namespace Ixsalin.Image
{
    public enum PNGsRGBRenderingIntent
    {
        Perceptual = 0,
        RelativeColorimetric = 1,
        Saturation = 2,
        AbsoluteColorimetric = 3
    }
}
