/*
 * Loads a TIFF file as a generic, mono or colour image.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ITiffToIImageConverter
    {
        IImage Convert(String file);

        MonoImage ConvertMono(String file);

        ColourImage ConvertColour(String file);
    }
}
