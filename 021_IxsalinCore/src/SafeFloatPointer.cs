namespace Ixsalin.Core
{
    /// <summary>
    /// Pointer safe
    /// </summary>
    public class SafeFloatPointer : SafePointerBase, IFloatPointer
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SafeFloatPointer"/> class.
        /// </summary>
        /// <param name="array">The KeyValuePixelArray array.</param>
        /// <param name="i">The i.</param>
        public unsafe SafeFloatPointer(float[] array, int i = 0)
            : base(array)
        {
            var pfl = (float*)this.handle.AddrOfPinnedObject();
            this.pointer = pfl + i;
        }

        public unsafe SafeFloatPointer(byte[] array, int i = 0)
            : base(array)
        {
            var pfl = (float*)this.handle.AddrOfPinnedObject();
            this.pointer = pfl + i;
        }
        #endregion

        #region IPointer
        /// <summary>
        /// Gets the pointer - Unsafe
        /// </summary>
        /// <value>The pointer.</value>
        public unsafe float* Pointer
        {
            get { return pointer; }
        }
        #endregion

        #region Private Data
        private unsafe float* pointer;
        #endregion
        #region IPointer Members
        /// <summary>
        /// Pointers At the specified i.
        /// </summary>
        /// <param name="i">The i.</param>
        /// <returns></returns>
        public unsafe float* PointerAt(int i)
        {
            return Pointer + i;
        }
        #endregion
    }
}
