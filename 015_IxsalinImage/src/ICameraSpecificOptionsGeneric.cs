using System;
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    /// <summary>
    /// A camera options
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ICameraSpecificOptions<T> : ISetableSmartHandler<T>
    {
        /// <summary>
        /// False when the current camera lacks this option; the value then carries no meaning.
        /// </summary>
        ISmartHandler<bool> HasOption { get; }
    }

    /// <summary>
    /// A range based camera option to represent values such as a gain
    /// </summary>
    /// <typeparam name="T">The type of range to use</typeparam>
    public interface ICameraSpecificRange<T> : ISmartRange<T>, ISetableSmartHandler<T>
            where T : System.IComparable
    {
        /// <summary>
        /// False when the camera gives no range; Min, Max and Value should then be ignored.
        /// </summary>
        ISmartHandler<bool> HasRange { get; }
    }
}
