/*
 * Writes camera frames into an AVI through the Windows avifil32 API in two stages. Open creates a
 * working file and an uncompressed 24-bit video stream sized to the frame. WriteFrame then appends
 * one frame per call at an increasing index. SaveAVI wraps that stream in an editable stream and
 * saves it to the final file. Close releases the working stream and file and ends the library
 * session. The calls must come in the order Open, WriteFrame any number of times, SaveAVI, then
 * Close, because SaveAVI reads the stream that Close releases.
 */
using System;
using Ixsalin.Image;
using System.IO;
using System.Runtime.InteropServices;
using Ixsalin.Core;

namespace Ixsalin.WPF
{
    /// <summary>
    /// Class to create AVI File.
    /// </summary>
    public class AVICreatorWPF : IAVICreator
    {
        /// <summary>
        /// True only once Open has finished every step; it stops Close from releasing handles that
        /// were never obtained and makes a second Close do nothing.
        /// </summary>
        private bool canClose;

        // temporary file and pointer
        private IntPtr file;

        /// <summary>
        /// Stream on the working file; frames are written here and SaveAVI builds its editable
        /// stream from it.
        /// </summary>
        private IntPtr ptr;

        // final file and pointer
        private IntPtr finalFile;

        private IntPtr finalPtr;

        /// <summary>
        /// Index of the next frame to write; Close resets it to 0, so a reopened file starts at
        /// frame 0.
        /// </summary>
        private int count;
        private uint height;
        private uint width;
        /// <summary>
        /// Bytes per row, padded to a multiple of 4 as a DIB row must be; set by Open and used for
        /// every buffer size.
        /// </summary>
        private uint stride;

        #region " DLL "

        /// <summary>
        /// Win32 imports; Open, SaveAVI and WriteFrame treat any non-zero int result as failure and
        /// throw.
        /// </summary>
        [DllImport("avifil32.dll")]
        private static extern void AVIFileInit();

        [DllImport("avifil32.dll", PreserveSig = true)]
        private static extern int AVIFileOpenW(
            out IntPtr ptr_pfile,
            [MarshalAs(UnmanagedType.LPWStr)] string fileName,
            int flags,
            int dummy);

        [DllImport("avifil32.dll", PreserveSig = true)]
        private static extern int AVIFileCreateStream(
            IntPtr ptr_pfile,
            out IntPtr ptr_ptr_avi,
            ref AVISTREAMINFOW ptr_streaminfo);

        [DllImport("avifil32.dll", PreserveSig = true)]
        private static extern int CreateEditableStream(
            out IntPtr ptr_pfile,
            IntPtr ptr_ptr_avi);

        [DllImport("avifil32.dll", PreserveSig = true)]
        private static extern int EditStreamSetInfoA(
            IntPtr ptr_ptr_avi,
            ref AVISTREAMINFOW ptr_streaminfo,
            Int64 length);

        [DllImport("avifil32.dll", PreserveSig = true)]
        private static extern int AVISaveA(
            [MarshalAs(UnmanagedType.LPStr)] string fileName,
            IntPtr ptr_file,
            int lpfnCallback,
            int nStreams,
            IntPtr ptr_stream,
            int lpOptions);

        [DllImport("avifil32.dll", PreserveSig = true)]
        private static extern int AVIStreamSetFormat(
            IntPtr aviStream,
            int lPos,
            ref BITMAPINFOHEADER lpFormat,
            int cbFormat);

        [DllImport("avifil32.dll", PreserveSig = true)]
        private static extern int AVIStreamWrite(
            IntPtr aviStream,
            int lStart,
            int lSamples,
            IntPtr lpBuffer,
            int cbBuffer,
            int dwFlags,
            int dummy1,
            int dummy2);

        [DllImport("avifil32.dll", PreserveSig = true)]
        private static extern int AVIStreamRelease(IntPtr aviStream);

        [DllImport("avifil32.dll", PreserveSig = true)]
        private static extern int AVIFileRelease(IntPtr pfile);

        [DllImport("avifil32.dll")]
        private static extern void AVIFileExit();

        #endregion " DLL "

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <remarks>
        /// Sets default to uninitialized.
        /// </remarks>
        public AVICreatorWPF()
        {
            this.ptr = new IntPtr();
            this.canClose = false;
            // Always true for this implementation; nothing in the class changes it.
            this.IsAvailable = new SmartHandler<bool>(true);
        }

        /// <summary>
        /// Creates an avi stream.
        /// </summary>
        /// <param name="fileName">Temporary file name.</param>
        /// <param name="width">Width of the images.</param>
        /// <param name="height">Height of the image.</param>
        /// <param name="fps">Number of frames per second.</param>
        public void Open(string fileName, int width, int height, uint fps)
        {
            this.width = (uint)width;
            this.height = (uint)height;
            // Each pixel takes 3 bytes and the row is rounded up to 4 bytes: width 101 gives 303
            // bytes, (303 + 3) / 4 = 76, and 76 * 4 = 304.
            this.stride = 4 * ((this.width * 3 + 3) / 4);

            // Must come before any other AVIFile call; Close balances it with AVIFileExit.
            AVIFileInit();
            int err = AVIFileOpenW(out file, fileName, 0x00001001, 0);

            if (err != 0)
            {
                AVIFileExit();
                throw new FileNotFoundException("Couldn't find or create AVI file");
            }

            AVISTREAMINFOW streaminfo = new AVISTREAMINFOW();
            streaminfo.fccType = 1935960438; //'vids'
            streaminfo.fccHandler = 0;
            streaminfo.dwFlags = 0;
            streaminfo.dwCaps = 0;
            streaminfo.wPriority = 0;
            streaminfo.wLanguage = 0;
            streaminfo.dwScale = 1;
            streaminfo.dwRate = fps;
            streaminfo.dwStart = 0;
            streaminfo.dwLength = 0;
            streaminfo.dwInitialFrames = 0;
            // One frame's worth of bytes: 640 by 480 gives a 1920-byte stride and 1920 * 480 =
            // 921600 bytes.
            streaminfo.dwSuggestedBufferSize = this.height * this.stride;
            streaminfo.dwQuality = 0xFFFFFFFF;
            streaminfo.dwSampleSize = 0;
            streaminfo.rect_top = 0;
            streaminfo.rect_left = 0;
            streaminfo.rect_bottom = this.height;
            streaminfo.rect_right = this.width;
            streaminfo.dwEditCount = 0;
            streaminfo.dwFormatChangeCount = 0;
            streaminfo.szName0 = 0;
            streaminfo.szName1 = 0;

            err = AVIFileCreateStream(file, out this.ptr, ref streaminfo);

            if (err != 0)
            {
                AVIFileRelease(this.file);
                AVIFileExit();
                throw new Exception("Couldn't Create AVI Stream");
            }

            BITMAPINFOHEADER bitmapInfoHeader = new BITMAPINFOHEADER();
            bitmapInfoHeader.biSize = 40;
            bitmapInfoHeader.biWidth = width;
            // A positive height describes a bottom-up bitmap, so the first row in each frame
            // buffer is the bottom row of the picture.
            bitmapInfoHeader.biHeight = height;
            bitmapInfoHeader.biPlanes = 1;
            // 24 bits per pixel with no compression, matching the 3 bytes per pixel used for
            // stride.
            bitmapInfoHeader.biBitCount = 24;
            bitmapInfoHeader.biCompression = 0;
            bitmapInfoHeader.biSizeImage = stride * this.height;
            bitmapInfoHeader.biXPelsPerMeter = 0;
            bitmapInfoHeader.biYPelsPerMeter = 0;
            bitmapInfoHeader.biClrUsed = 0;
            bitmapInfoHeader.biClrImportant = 0;

            // 40 is the header's size in bytes, the same value as biSize.
            err = AVIStreamSetFormat(this.ptr, 0, ref bitmapInfoHeader, 40);

            if (err != 0)
            {
                AVIStreamRelease(this.ptr);
                AVIFileRelease(this.file);
                AVIFileExit();
                throw new Exception("Couldn't Set AVI Stream Format");
            }

            this.canClose = true;
        }

        /// <summary>
        /// Saves the file as an avi.
        /// </summary>
        /// <param name="fileName">Name of final file.</param>
        public unsafe void SaveAVI(string fileName, uint fps)
        {
            ////ptr is my first open AVi File Stream's pointer, "file" is my previously created file...

            int err;

            // Opens the final file with the same flags as the working file; AVISaveA later
            // receives this handle.
            err = AVIFileOpenW(out this.finalFile, fileName, 0x00001001, 0);

            if (err != 0)
            {
                throw new FileNotFoundException("Couldn't find or create AVI file");
            }

            ////This one is important, "finalPtr" is the stream that will have the frames appended... So create one for the finished
            ////AVI...(doesn't NEED to have anything put in it yet).

            err = CreateEditableStream(out this.finalPtr, this.ptr);

            if (err != 0)
            {
                AVIFileRelease(this.finalFile);
                throw new Exception("Couldn't Create AVI Stream");
            }

            ////Here is where we fill the STREAMINFO stuct with whatever we
            ////want, just be sure to mimic the other AVIStreams
            ////with this information, such as dwScale,rcFrame along
            ////with everything else.  Incorrectly filling this will
            ////result in an AVI with no frames.

            AVISTREAMINFOW streaminfo = new AVISTREAMINFOW();
            // fps is passed in again here rather than reused from Open, so the two calls can give
            // different rates.
            streaminfo.fccType = 1935960438; //'vids'
            streaminfo.fccHandler = 0;
            streaminfo.dwFlags = 0;
            streaminfo.dwCaps = 0;
            streaminfo.wPriority = 0;
            streaminfo.wLanguage = 0;
            streaminfo.dwScale = 1;
            streaminfo.dwRate = fps;
            streaminfo.dwStart = 0;
            streaminfo.dwLength = 0;
            streaminfo.dwInitialFrames = 0;
            streaminfo.dwSuggestedBufferSize = this.height * this.stride;
            streaminfo.dwQuality = 0xFFFFFFFF;
            streaminfo.dwSampleSize = 0;
            streaminfo.rect_top = 0;
            streaminfo.rect_left = 0;
            streaminfo.rect_bottom = height;
            streaminfo.rect_right = width;
            streaminfo.dwEditCount = 0;
            streaminfo.dwFormatChangeCount = 0;
            streaminfo.szName0 = 0;
            streaminfo.szName1 = 0;

            // The third argument is the structure's byte size from sizeof, which is why the method
            // is marked unsafe.
            err = EditStreamSetInfoA(this.finalPtr, ref streaminfo, sizeof(AVISTREAMINFOW));

            if (err != 0)
            {
                AVIStreamRelease(this.finalPtr);
                AVIFileRelease(this.finalFile);
                throw new Exception("Failed to update Stream info");
            }

            // Saves the single editable stream (nStreams 1) to fileName; the zero arguments pass
            // no progress callback and no options.
            err = AVISaveA(fileName, this.finalFile, 0, 1, this.finalPtr, 0);

            if (err != 0)
            {
                AVIStreamRelease(this.finalPtr);
                AVIFileRelease(this.finalFile);
                throw new Exception("Failed to save final avi file.");
            }

            // The editable stream and the final file are released here; the working stream and
            // file stay open until Close.
            err = AVIStreamRelease(this.finalPtr);
            AVIFileRelease(this.finalFile);

            if (err != 0)
            {
                throw new Exception("Failed to release the stream.");
            }
        }

        /// <summary>
        /// Adds a frame.
        /// </summary>
        /// <param name="img">Frame to add.</param>
        public void WriteFrame(byte[] img)
        {
            // SafeBytePointer supplies an IntPtr to img that is used only inside this block.
            using (SafeBytePointer pin = new SafeBytePointer(img))
            {
                var intPtr = pin.IntPtr;
                // Writes one sample at position count and reads stride times height bytes, so img
                // must hold at least that many bytes laid out as padded 24-bit rows.
                var err = AVIStreamWrite(this.ptr, count, 1, intPtr, (int)(stride * height), 0, 0, 0);
                if (err != 0)
                {
                    throw new Exception("Failed to write to AVI stream");
                }
                // Incremented only after a successful write, so a failed frame leaves no gap in
                // the indices.
                this.count++;
            }
        }

        /// <summary>
        /// Closes the streams.
        /// </summary>
        public void Close()
        {
            if (canClose)
            {
                // Releases in the order stream, then file, then AVIFileExit, which ends the
                // session begun in Open.
                AVIStreamRelease(this.ptr);
                AVIFileRelease(this.file);
                AVIFileExit();
                this.canClose = false;
                this.count = 0;
            }
        }

        /// <summary>
        /// Is the implementation available.
        /// </summary>
        /// <value>The is available.</value>
        public ISmartHandler<bool> IsAvailable { get; private set; }
    }
}
