namespace Ixsalin.Core
{
    /// <summary>
    /// Manage a simple buffer.
    /// </summary>
    public class ArtemisDLLImageBufferManager
    {
        /// <summary>
        /// true if is the first one
        /// </summary>
        private bool isFirst;

        /// <summary>
        /// first buffer
        /// </summary>
        private ArtemisDLLImageBuffer first;

        /// <summary>
        /// second buffer
        /// </summary>
        private ArtemisDLLImageBuffer second;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtemisDLLImageBufferManager"/> class.
        /// </summary>
        public ArtemisDLLImageBufferManager()
        {
            this.isFirst = false;
            this.first = new ArtemisDLLImageBuffer();
            this.second = new ArtemisDLLImageBuffer();
        }

        /// <summary>
        /// Shuts this down.
        /// </summary>
        public void Shutdown()
        {
            this.first.Shutdown();
            this.second.Shutdown();
        }

        /// <summary>
        /// Sets the buffers from file.
        /// </summary>
        /// <param name="fileSize">Size of the file.</param>
        /// <param name="nBytes">The n bytes.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="info">The info.</param>
        public void SetFromFile(int fileSize, int nBytes, int startIndex, string info)
        {
            try
            {
                if (this.isFirst)
                {
                    this.second.SetFromFile(fileSize, nBytes, startIndex, info);
                }
                else
                {
                    this.first.SetFromFile(fileSize, nBytes, startIndex, info);
                }

                this.Switch();
            }
            catch (System.Exception e)
            {
                CrashReporter.WriteException("ImageBufferManager::SetFromFile", e);
            }
        }

        /// <summary>
        /// Sets the buffers from bytes.
        /// </summary>
        /// <param name="nBytes">The n bytes.</param>
        /// <param name="bytes">The bytes.</param>
        /// <param name="startIndex">Index of the start.</param>
        public void SetFromBytes(int nBytes, IArray<byte> bytes, int startIndex)
        {
            try
            {
                if (this.isFirst)
                {
                    this.second.SetFromBytes(nBytes, bytes, startIndex);
                }
                else
                {
                    this.first.SetFromBytes(nBytes, bytes, startIndex);
                }

                this.Switch();
            }
            catch (System.Exception e)
            {
                CrashReporter.WriteException("ImageBufferManager::SetFromBytes", e);
            }
        }

        /// <summary>
        /// Switches the buffer.
        /// </summary>
        public void Switch()
        {
            this.isFirst = !this.isFirst;
        }

        /// <summary>
        /// Gets the most recently filled buffer.
        /// </summary>
        public IArtemisDLLImageBuffer Current()
        {
            return this.isFirst ? this.first : this.second;
        }
    }
}
