/*
 * Exposes the gamma value read from a PNG gAMA chunk.
 */
using System;

namespace Ixsalin.Image
{
    public interface IPNGgAMA : IPNGChunk
    {
        UInt32 Gamma { get; }
    }
}
