/*
 * Single save-format choice, plus a flags form that lets several formats be combined.
 */
using System;
using System.Reflection;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public enum ImageSaveType
    {
        FIT,
        PNG,
        JPEG,
        TIFF
    }

    /// <summary>
    /// Bit values differ from ImageSaveType: PNG is 1 there but 0x02 here, and FIT|TIFF gives 0x09.
    /// </summary>
    [Flags]
    public enum ImageSaveTypeFlags
    {
        FIT = 0x01,
        PNG = 0x02,
        JPEG = 0x04,
        TIFF = 0x08
    }
}
