/*
 * File kinds; the last three members implicitly take 4, 5 and 6.
 */
namespace Ixsalin.Core
{
    public enum FileType
    {
        FITS = 0,
        TIFF = 1,
        PNG = 2,
        JPEG = 3,
        RAW,
        IMAGE,
        Any
    }
}
