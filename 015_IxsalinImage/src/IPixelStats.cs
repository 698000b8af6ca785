/*
 * Extends IStats with an integer array of pixel values.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IPixelStats : IStats
    {
        Int32[] PixelValues { get; }
    }
}
