using System.IO.MemoryMappedFiles;

namespace Ixsalin.Core
{
    /// <summary>
    /// An Pointer for Pixel Arrays
    /// </summary>
    public class MemoryMappedBytePointer : IBytePointer
    {
        #region Constructor
        /// <summary>
        /// Maps a view of the whole file and points at its start until Shutdown.
        /// </summary>
        /// <param name="file">The memory mapped file.</param>
        public unsafe MemoryMappedBytePointer(MemoryMappedFile file)
        {
            accessor = file.CreateViewAccessor();
            handle = accessor.SafeMemoryMappedViewHandle;
            byte* p = null;
            handle.AcquirePointer(ref p);
            Pointer = p + accessor.PointerOffset;
        }
        #endregion

        #region IPointer
        /// <summary>
        /// Gets the pointer - Unsafe
        /// </summary>
        /// <value>The pointer.</value>
        public unsafe byte* Pointer { get; private set; }
        #endregion

        #region Shutdown
        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="SafePointer"/> is reclaimed by garbage collection.
        /// </summary>
        public void Shutdown()
        {
            handle.ReleasePointer();
            handle.Close();
            accessor.Dispose();

            handle = null;
            accessor = null;
        }

        /// <summary>
        /// Safes the pointer CTOR Implementations
        /// </summary>
        public void Dispose()
        {
            Shutdown();
        }
        #endregion

        #region Private Members
        private MemoryMappedViewAccessor accessor;
        private Microsoft.Win32.SafeHandles.SafeMemoryMappedViewHandle handle;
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
