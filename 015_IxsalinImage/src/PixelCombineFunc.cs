using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Reduces an array of items to a single item of the same type.
    /// </summary>
    public delegate T PixelCombineFunc<T>(IArray<T> items);
}
