using System;
using System.Linq;

namespace Ixsalin.Image
{
    /// <summary>
    /// Defines a pixel setter that sets values in an array, from another.
    /// </summary>
    public interface IPixelSetter
    {
        void PerformPixelSetter(Double[] original, int start, int end, Double[] result);
        void PerformPixelSetter(UInt16[] original, int start, int end, UInt16[] result);
    }

}
