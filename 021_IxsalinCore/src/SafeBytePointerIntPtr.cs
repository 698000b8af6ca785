using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// Pointer safe
    /// </summary>
    public class SafeBytePointerIntPtr : IBytePointer
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SafeBytePointerIntPtr" /> class.
        /// </summary>
        /// <param name="intPtr">The int PTR.</param>
        /// <param name="i">The i.</param>
        public unsafe SafeBytePointerIntPtr(IntPtr intPtr, int i = 0)
        {
            pointer = (byte*)intPtr.ToPointer() + i;
        }
        #endregion

        #region Shutdown
        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="SafePointer"/> is reclaimed by garbage collection.
        /// </summary>
        public void Shutdown()
        {}

        /// <summary>
        /// Safes the pointer CTOR Implementations
        /// </summary>
        public void Dispose()
        {
            Shutdown();
        }
        #endregion

        #region IPointer
        /// <summary>
        /// Gets the pointer - Unsafe
        /// </summary>
        /// <value>The pointer.</value>
        public unsafe byte* Pointer
        {
            get { return pointer; }
        }
        #endregion

        #region Private Data
        private unsafe byte* pointer;
        #endregion
        #region IPointer Members
        /// <summary>
        /// Pointers At the specified i.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <returns></returns>
        public unsafe byte* PointerAt(int i)
        {
            return Pointer + i;
        }
        #endregion
    }
}
