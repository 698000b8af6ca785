namespace Ixsalin.Core
{
    /// <summary>
    /// Pointer safe
    /// </summary>
    public class SafeIntPointer : SafePointerBase, IIntPointer
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SafeIntPointer"/> class.
        /// </summary>
        /// <param name="array">The KeyValuePixelArray array.</param>
        /// <param name="i">The i.</param>
        public unsafe SafeIntPointer(int[] array, int i = 0)
            : base(array)
        {
            var p = (int*)this.handle.AddrOfPinnedObject();
            this.pointer = p + i;
        }

        public unsafe SafeIntPointer(byte[] bytes, int i = 0)
            : base(bytes)
        {
            var p = (int*)this.handle.AddrOfPinnedObject();
            this.pointer = p + i;
        }
        #endregion

        #region IPointer
        /// <summary>
        /// Gets the pointer - Unsafe
        /// </summary>
        /// <value>The pointer.</value>
        public unsafe int* Pointer
        {
            get { return pointer; }
        }
        #endregion

        #region Private Data
        private unsafe int* pointer;
        #endregion
        #region IPointer Members
        /// <summary>
        /// Pointers At the specified i.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <returns></returns>
        public unsafe int* PointerAt(int i)
        {
            return pointer + i;
        }
        #endregion
    }
}
