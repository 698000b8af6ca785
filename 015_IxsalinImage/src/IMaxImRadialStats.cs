/*
 * Reports an average and an SD figure, both doubles, for a central region and for an annulus.
 */
using System;

namespace Ixsalin.Image
{
    public interface IMaxImRadialStats
    {
        Double CentralAverage { get; }
        Double CentralSD { get; }
        Double AnnulusAverage { get; }
        Double AnnulusSD { get; }
    }
}
