/*
 * Image kinds are mono, colour or pseudocolour, with Mono as the zero default.
 */
namespace Ixsalin.Image
{
    public enum ImageType
    {
        Mono,
        Colour,
        Pseudocolour
    }
}
