/*
 * Contract exposing a lookup table as an array of 16-bit unsigned values.
 */
using System;

namespace Ixsalin.Image
{
    public interface ILookupTable
    {
        UInt16[] Table { get; }
    }
}
