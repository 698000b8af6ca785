/*
 * Produces a lookup table either as doubles or as 16-bit unsigned values.
 */
using System;

namespace Ixsalin.Image
{
    public interface ILookupTableGenerator
    {
        Double[] Generate();
        UInt16[] Generate16();
    }
}
