/*
 * Pairs a Mean with an SD value, both held as doubles.
 */
using System;

namespace Ixsalin.Image
{
    public interface IMeanSD
    {
        Double Mean { get; }
        Double SD { get; }
    }
}
