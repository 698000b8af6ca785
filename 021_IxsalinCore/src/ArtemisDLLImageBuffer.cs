namespace Ixsalin.Core
{
    using System;

    /// <summary>
    /// image buffer
    /// </summary>
    public class ArtemisDLLImageBuffer : IArtemisDLLImageBuffer
    {
        private string memoryInfo;

        private byte[] bytes;

        private SafeBytePointer bytePointer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtemisDLLImageBuffer"/> class.
        /// </summary>
        public ArtemisDLLImageBuffer()
        {
            this.bytes = null;
            this.memoryInfo = string.Empty;
        }

        /// <summary>
        /// image buffer mode
        /// </summary>
        private enum ImageBufferMode
        {
            /// <summary>
            /// file
            /// </summary>
            File,
            
            /// <summary>
            /// data
            /// </summary>
            Data,
            
            /// <summary>
            /// no data, for exception safety
            /// </summary>
            None
        }

        /// <summary>
        /// Shuts this down.
        /// </summary>
        public void Shutdown()
        {
            if (this.bytePointer != null)
            {
                this.bytePointer.Shutdown();
                this.bytePointer = null;
            }
        }

        /// <summary>
        /// Accepts a file-based image; no data is taken from it.
        /// </summary>
        /// <param name="fileSize">Size of the file.</param>
        /// <param name="nBytes">The n bytes.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="info">The info.</param>
        public void SetFromFile(int fileSize, int nBytes, int startIndex, string info)
        {
        }

        /// <summary>
        /// Sets the bytes from the specified data.
        /// </summary>
        /// <param name="nBytes">The n bytes.</param>
        /// <param name="bytesIn">The bytes in.</param>
        /// <param name="startIndex">The start index.</param>
        public void SetFromBytes(int nBytes, IArray<byte> bytesIn, int startIndex)
        {
            this.SetNmrBytes(nBytes);
            MemoryHelper.Copy(bytesIn, this.bytes, startIndex, 0, nBytes);
        }

        /// <summary>
        /// Sets the nmr byte.
        /// </summary>
        /// <param name="n">The n.</param>
        private void SetNmrBytes(int n)
        {
            this.NmrBytes = n;
            if (this.bytes != null)
            {
                if (this.bytes.Length >= n)
                {
                    return;
                }

                this.bytePointer.Shutdown();
            }

            this.bytes = new byte[n];
            this.bytePointer = new SafeBytePointer(this.bytes, 0);
        }

        /// <summary>
        /// Gets the pointer.
        /// </summary>
        public unsafe IntPtr Pointer
        {
            get
            {
                if (this.bytePointer == null)
                {
                    return IntPtr.Zero;
                }

                return new IntPtr(this.bytePointer.Pointer);
            }
        }

        /// <summary>
        /// Gets the nmr bytes.
        /// </summary>
        /// <value>The nmr bytes.</value>
        public int NmrBytes { get; private set; }

        /// <summary>
        /// Gets the start index.
        /// </summary>
        /// <value>The start index.</value>
        public int StartIndex { get; private set; }

        /// <summary>
        /// Gets the info.
        /// </summary>
        /// <value>The info.</value>
        public string Info { get; private set; }
    }
}
