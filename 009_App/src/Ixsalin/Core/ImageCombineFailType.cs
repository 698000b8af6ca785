/*
 * Three named choices for handling an image combine failure.
 */
using System.Diagnostics.Contracts;

namespace Ixsalin.Core
{
    public enum ImageCombineFailType
    {
        Ignore,
        KeepNewer,
        Continue
    }
}
