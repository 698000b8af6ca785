using System;

namespace Ixsalin.Core
{
    #region Pointer Interfaces
    /// <summary>
    /// An unsafe pointer to ushort data (pixels), released by Shutdown or Dispose.
    /// </summary>
    public unsafe interface IUShortPointer : IDisposable
    {
        /// <summary>
        /// Gets the pointer to the first value.
        /// </summary>
        ushort* Pointer { get; }

        /// <summary>
        /// Gets the pointer to the value at index i.
        /// </summary>
        ushort* PointerAt(int i);

        /// <summary>
        /// Releases the memory held for the pointer.
        /// </summary>
        void Shutdown();
    }

    /// <summary>
    /// An unsafe pointer to byte data, released by Shutdown or Dispose.
    /// </summary>
    public unsafe interface IBytePointer : IDisposable
    {
        byte* Pointer { get; }
        byte* PointerAt(int i);
        void Shutdown();
    }

    /// <summary>
    /// An unsafe pointer to float data, released by Shutdown or Dispose.
    /// </summary>
    public unsafe interface IFloatPointer : IDisposable
    {
        float* Pointer { get; }
        float* PointerAt(int i);
        void Shutdown();
    }

    /// <summary>
    /// An unsafe pointer to int data, released by Shutdown or Dispose.
    /// </summary>
    public unsafe interface IIntPointer : IDisposable
    {
        int* Pointer { get; }
        int* PointerAt(int i);
        void Shutdown();
    }

    /// <summary>
    /// An unsafe pointer to double data, released by Shutdown or Dispose.
    /// </summary>
    public unsafe interface IDoublePointer : IDisposable
    {
        double* Pointer { get; }
        double* PointerAt(int i);
        void Shutdown();
    }

    /// <summary>
    /// Performs the raw memory copies for <see cref="MemoryHelper"/>.
    /// </summary>
    public interface IMemoryHelperPerformer
    {
        /// <summary>
        /// Copies nByte bytes from source to destination.
        /// </summary>
        void Copy(IBytePointer source, IBytePointer destination, Int32 nByte);

        /// <summary>
        /// Copies nUShort ushort values from source to destination.
        /// </summary>
        void Copy(IUShortPointer source, IUShortPointer destination, Int32 nUShort);
    }
    #endregion

    #region Safe Pointers
    /// <summary>
    /// Pointer safe - pins a byte or ushort array and gives a byte pointer into it
    /// </summary>
    public class SafeBytePointer : SafePointerBase, IBytePointer
    {
        #region Constructor
        /// <summary>
        /// Pins the bytes; the pointer starts at byte i.
        /// </summary>
        public unsafe SafeBytePointer(byte[] array, int i = 0)
            : base(array)
        {
            var p = (byte*)this.handle.AddrOfPinnedObject();
            this.pointer = p + i;
        }

        /// <summary>
        /// Pins the ushort values; the pointer starts at byte i of their memory.
        /// </summary>
        public unsafe SafeBytePointer(ushort[] array, int i = 0)
            : base(array)
        {
            var p = (byte*)this.handle.AddrOfPinnedObject();
            this.pointer = p + i;
        }
        #endregion

        #region IPointer
        /// <summary>
        /// Gets the pointer - Unsafe
        /// </summary>
        public unsafe byte* Pointer
        {
            get { return pointer; }
        }

        /// <summary>
        /// Gets the pointer as an IntPtr, valid until Shutdown.
        /// </summary>
        public unsafe IntPtr IntPtr
        {
            get { return new IntPtr(pointer); }
        }

        /// <summary>
        /// Pointers At the specified i.
        /// </summary>
        public unsafe byte* PointerAt(int i)
        {
            return pointer + i;
        }
        #endregion

        #region Private Data
        private unsafe byte* pointer;
        #endregion
    }

    /// <summary>
    /// Pointer safe - pins a ushort (or byte) array and gives a ushort pointer into it
    /// </summary>
    public class SafeUShortPointer : SafePointerBase, IUShortPointer
    {
        #region Constructor
        /// <summary>
        /// Pins the values; the pointer starts at value i.
        /// </summary>
        public unsafe SafeUShortPointer(ushort[] array, int i = 0)
            : base(array)
        {
            var p = (ushort*)this.handle.AddrOfPinnedObject();
            this.pointer = p + i;
        }

        /// <summary>
        /// Pins the bytes and reads them as ushort values (machine byte order); the pointer starts
        /// at ushort i.
        /// </summary>
        public unsafe SafeUShortPointer(byte[] bytes, int i = 0)
            : base(bytes)
        {
            var p = (ushort*)this.handle.AddrOfPinnedObject();
            this.pointer = p + i;
        }
        #endregion

        #region IPointer
        public unsafe ushort* Pointer
        {
            get { return pointer; }
        }

        public unsafe ushort* PointerAt(int i)
        {
            return pointer + i;
        }
        #endregion

        #region Private Data
        private unsafe ushort* pointer;
        #endregion
    }

    /// <summary>
    /// Pointer safe - pins a double array and gives a double pointer into it
    /// </summary>
    public class SafeDoublePointer : SafePointerBase, IDoublePointer
    {
        #region Constructor
        public unsafe SafeDoublePointer(double[] array, int i = 0)
            : base(array)
        {
            var p = (double*)this.handle.AddrOfPinnedObject();
            this.pointer = p + i;
        }
        #endregion

        #region IPointer
        public unsafe double* Pointer
        {
            get { return pointer; }
        }

        public unsafe double* PointerAt(int i)
        {
            return pointer + i;
        }
        #endregion

        #region Private Data
        private unsafe double* pointer;
        #endregion
    }

    /// <summary>
    /// A ushort pointer over unmanaged memory that someone else owns; nothing is pinned or freed.
    /// </summary>
    public class SafeUShortPointerIntPtr : IUShortPointer
    {
        #region Constructor
        /// <summary>
        /// The pointer starts at ushort i after intPtr.
        /// </summary>
        public unsafe SafeUShortPointerIntPtr(IntPtr intPtr, int i = 0)
        {
            pointer = (ushort*)intPtr.ToPointer() + i;
        }
        #endregion

        #region Shutdown
        /// <summary>
        /// The memory is not owned here, so there is nothing to release.
        /// </summary>
        public void Shutdown()
        { }

        public void Dispose()
        {
            Shutdown();
        }
        #endregion

        #region IPointer
        public unsafe ushort* Pointer
        {
            get { return pointer; }
        }

        public unsafe ushort* PointerAt(int i)
        {
            return pointer + i;
        }
        #endregion

        #region Private Data
        private unsafe ushort* pointer;
        #endregion
    }
    #endregion
}
