/*
 * Writes mono or colour images in a chosen save type, either to a file path or to an open stream.
 * The fuller overloads also take an 8-bit flag and a memory-mapped buffer, and every overload
 * reports success as a bool.
 */
using System;
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IBitmapSaverPerformer
    {
        bool SaveMono(String path, ImageSaveType type, bool is8Bit, IMonoImage monoImage, IIxsalinMemoryMappedFile buffer);
        bool SaveColour(String path, ImageSaveType type, bool is8Bit, IColourImage colourImage, IIxsalinMemoryMappedFile buffer);

        bool SaveMono(Stream writer, ImageSaveType type, bool is8Bit, IMonoImage monoImage, IIxsalinMemoryMappedFile buffer);
        bool SaveColour(Stream writer, ImageSaveType type, bool is8Bit, IColourImage colourImage, IIxsalinMemoryMappedFile buffer);

        bool SaveMono(String path, ImageSaveType type, IMonoImage monoImage);
        bool SaveColour(String path, ImageSaveType type, IColourImage monoImage);
    }
}
