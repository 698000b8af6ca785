/*
 * Records camera frames to a temporary binary file, then converts that file into FIT files, one
 * SER file, or TIFF files on a background thread. Each frame is stored as the ASCII marker
 * "ImageStart", an Int64 of milliseconds since streaming began, and the raw pixels at 2 bytes per
 * pixel. The state moves from Idle to Streaming to Decoding and back to Idle. Decode sets the
 * state to Decoding and signals an AutoResetEvent that the constructor's thread waits on. A
 * padlock guards the file writer and buffers shared by the caller's thread and the decode thread.
 */
using System;
using Ixsalin.Core;
using System.Threading;
using System.IO;
using System.Diagnostics;
namespace Ixsalin.Image
{
    public abstract class FastModeTempFileWriter : BaseListener, IFastModeTempFileWriter
    {
        protected BinaryWriter writer;
        protected String tempFile;
        protected byte[] tempBytes;
        protected ushort[] tempResult;
        protected int nTempByte;
        protected byte[] imageHeader;
        protected object padlock;
        /// <summary>
        /// The state is changed both by the caller's thread (start, stop, frame limit) and by the
        /// decode thread, which sets it back to Idle.
        /// </summary>
        protected ThreadSafeSmartHandler<FastModeTempFileWriterState> state;

        protected int nTempImages;
        protected int nTempImagesMax;

        protected ThreadSafeProgress streamProgress;
        protected ThreadSafeProgress decodeProgress;

        protected Thread decodeThread;
        protected AutoResetEvent decodeARE;
        /// <summary>
        /// isDecodeThreadFinished ends the decode thread's loop. cancelDecode is polled on every
        /// byte of the marker search and on every frame, and is set by the CancelDecode action.
        /// </summary>
        protected bool isDecodeThreadFinished;
        protected bool cancelDecode;

        protected ICamera2 camera;
        protected String filepath;
        protected String filename;
        /// <summary>
        /// offsetSW is restarted together with taking streamStart, so each stored millisecond
        /// offset can be added back to streamStart during decoding.
        /// </summary>
        protected System.Diagnostics.Stopwatch offsetSW;
        protected DateTime streamStart;

        protected SmartHandler<ushort[]> decodedImage;

        protected abstract void Thread_DecodeMain();

        public FastModeTempFileWriter(ITimingHelper timing, string dataDir)
        {
            padlock = new object();
            // The marker is the 10 ASCII codes of this string. It is written before every frame
            // and searched for byte by byte during decoding.
            String tmpStr = "ImageStart";
            int tmpLength = tmpStr.Length;
            imageHeader = new byte[tmpLength];
            for (int i = 0; i < tmpLength; i++)
                imageHeader[i] = (byte)tmpStr[i];

            // The path is dataDir combined with FastMode\TempFile.bin, passed through
            // Tools.CreateDirectoryForFile. Every instance built with the same dataDir gets the
            // same path.
            tempFile = Tools.CreateDirectoryForFile(Path.Combine(dataDir, "FastMode", "TempFile.bin"));
            state = new ThreadSafeSmartHandler<FastModeTempFileWriterState>(timing, FastModeTempFileWriterState.Idle);
            CancelDecode = new SmartAction(
                     delegate
                     {
                         cancelDecode = true;
                     });
            nTempImages = 0;
            nTempImagesMax = 0;
            offsetSW = new System.Diagnostics.Stopwatch();
            streamProgress = new ThreadSafeProgress(timing);
            decodeProgress = new ThreadSafeProgress(timing);
            decodedImage = new SmartHandler<ushort[]>();

            isDecodeThreadFinished = false;
            decodeARE = new AutoResetEvent(false);
            // The thread starts immediately and blocks on decodeARE until Decode or DoShutdown
            // signals it.
            decodeThread = new Thread(Thread_DecodeMain);
            decodeThread.Start();
        }
        /// <summary>
        /// Streaming is stopped without decoding and the temp file is deleted. The finished flag is
        /// set before the signal, so the woken thread returns instead of decoding.
        /// </summary>
        protected override void DoShutdown()
        {
            base.DoShutdown();
            StopStreaming(false);
            Tools.DeleteFile(tempFile);
            isDecodeThreadFinished = true;
            decodeARE.Set();
        }
        /// <summary>
        /// Does nothing unless the state is Idle, so a call during streaming or decoding is
        /// ignored. StopStreaming(false) closes any leftover writer before a new one is opened.
        /// </summary>
        public void StartStreaming(int maxImages, int nPixel, ICamera2 camera, string filepath, string filename)
        {
            if (state.Value!=FastModeTempFileWriterState.Idle)
                return;
            this.camera = camera;
            this.filepath = filepath;
            this.filename = filename;
            StopStreaming(false);
            offsetSW.Restart();
            streamStart = DateTime.Now;
            lock (padlock)
            {
                // Under the lock, buffers are sized, counters reset, the old temp file deleted and
                // a new one opened before the state becomes Streaming, so AddImage finds a writer
                // once it sees Streaming.
                SetupArrays(nPixel);
                nTempImages = 0;
                nTempImagesMax = maxImages;
                streamProgress.Start(0);
                Tools.DeleteFile(tempFile);
                writer = new BinaryWriter(new FileStream(tempFile, FileMode.OpenOrCreate));
                state.Value = FastModeTempFileWriterState.Streaming;
            }


        }
        /// <summary>
        /// The writer is closed and nulled under the lock, so a second call returns early. Decoding
        /// starts only if it was asked for and the state is still Streaming; otherwise the state
        /// goes to Idle.
        /// </summary>
        public void StopStreaming(bool decode)
        {
            lock (padlock)
            {
                if (writer == null)
                    return;
                writer.Close();
                writer = null;
            }
            offsetSW.Reset();
            if (decode &&state.Value==FastModeTempFileWriterState.Streaming)
                Decode();
            else
                state.Value = FastModeTempFileWriterState.Idle;
        }
        /// <summary>
        /// The unlocked check gives a cheap early return. The check is repeated inside the lock
        /// because StopStreaming may null the writer in between.
        /// </summary>
        public void AddImage(IntPtr imagePointer)
        {
            if (writer == null || state.Value!=FastModeTempFileWriterState.Streaming)
                return;

            lock (padlock)
            {
                if (writer == null)
                    return;
                // nTempByte bytes are copied from the native frame into tempBytes, then written
                // after the marker and the Int64 millisecond offset.
                using (IBytePointer pointer = new SafeBytePointerIntPtr(imagePointer, 0))
                using (IBytePointer output = new SafeBytePointer(tempBytes, 0))
                    MemoryHelper.Copy(pointer, output, nTempByte);
                writer.Write(imageHeader);
                writer.Write(offsetSW.ElapsedMilliseconds);
                writer.Write(tempBytes);
                // With a limit of 1073, frames 1 to 1072 update the percentage (frame 500 reports
                // 500 of 1073). Frame 1073 completes the progress, switches the camera off and
                // queues decoding while the writer is still open; the decode thread closes it.
                if (++nTempImages >= nTempImagesMax)
                {
                    streamProgress.Complete();
                    camera.StartStopImage.Off.Perform();
                    Decode();
                }
                else
                {
                    streamProgress.UpdatePercent(nTempImages, nTempImagesMax);
                }
            }
        }

        #region Decode
        /// <summary>
        /// Returns without changing state if the temp file is missing. Progress is reset and cancel
        /// cleared before the state becomes Decoding, because the woken thread only decodes in that
        /// state.
        /// </summary>
        private void Decode()
        {
            if (!File.Exists(tempFile))
                return;
            decodeProgress.Start(0);
            cancelDecode = false;
            state.Value = FastModeTempFileWriterState.Decoding;
            decodeARE.Set();
        }
        #endregion

        /// <summary>
        /// Reallocates only when the frame's byte count changes. For example, 1,000,000 pixels
        /// keeps a 2,000,000-byte buffer and a 1,000,000-element ushort array across runs of the
        /// same size.
        /// </summary>
        private void SetupArrays(int nPixel)
        {
            int nByte = 2 * nPixel;
            if (tempBytes != null && nTempByte == nByte)
                return;
            nTempByte = nByte;
            tempBytes = new byte[nByte];
            tempResult = new ushort[nPixel];
        }
        /// <summary>
        /// Reads one byte at a time, counting matched marker bytes and resetting the count on a
        /// mismatch. Returns true with the stream just past the marker. Returns false on cancel, at
        /// end of stream, or after more than 4*nTempByte mismatched bytes in one call (8,000,000
        /// for 2,000,000-byte frames).
        /// </summary>
        protected bool FindStartOfImage(BinaryReader reader, FileStream stream)
        {
            int nHeader = 0;
            int nBadCharacter = 0;

            while (stream.Position != stream.Length)
            {
                if (cancelDecode)
                    return false;
                if (imageHeader[nHeader] == reader.ReadByte())
                    ++nHeader;
                else
                {
                    if (++nBadCharacter > 4 * nTempByte)
                        return false;
                    nHeader = 0;
                }

                if (imageHeader.Length == nHeader)
                    return true;
            }
            return false;
        }

        #region IFastModeStreamWriter Members
        public ISmartHandler<FastModeTempFileWriterState> State
        {
            get { return state; }
        }
        public ISmartAction CancelDecode { get; private set; }
        public IProgress StreamProgress
        {
            get { return streamProgress; }
        }

        public IProgress DecodeProgress
        {
            get { return decodeProgress; }
        }
        #endregion
    }

    public class FastModeTempFITFileWriter : FastModeTempFileWriter, IFastModeTempFileWriter
    {
        FITSHeader fitsHeader;
        DateTime start;
        public FastModeTempFITFileWriter(ITimingHelper timing, string dataDir)
            : base(timing, dataDir)
        {

        }
        /// <summary>
        /// Each signal runs at most one decode. Under the lock, the decode is skipped back to
        /// waiting if the file is missing or the state is not Decoding. Any writer still open from
        /// the frame-limit path is closed first.
        /// </summary>
        protected override void Thread_DecodeMain()
        {
            while (!isDecodeThreadFinished)
            {
                decodeARE.WaitOne();
                if (isDecodeThreadFinished)
                    return;
                lock (padlock)
                {
                    if (!File.Exists(tempFile) || state.Value != FastModeTempFileWriterState.Decoding)
                        continue;
                    if (writer != null)
                    {
                        writer.Close();
                        writer = null;
                    }
                    start = DateTime.Now;
                    // Details are read once from the camera's current settings, so every FIT file
                    // shares one header except DateObs.
                    ImageDetails details = new ImageDetails(camera.Subframe.X.Value.Value,
                                                    camera.Subframe.Y.Value.Value,
                                                    camera.Subframe.Width.Value.Value,
                                                    camera.Subframe.Height.Value.Value,
                                                    camera.XBin.Value.Value,
                                                    camera.YBin.Value.Value,
                                                    camera.PixelMicronsX.Value,
                                                    camera.PixelMicronsY.Value,
                                                    camera.ExposureTime.Value.Value,
                                                    DateTime.Now,
                                                    camera.BayerOffsetX.Value,
                                                    camera.BayerOffsetY.Value);
                    fitsHeader = new FITSHeader(details, camera.ColourType.Value == CameraColourType.Colour);

                    int nImage = 0;
                    try
                    {
                        using (FileStream stream = new FileStream(tempFile, FileMode.Open))
                        {
                            using (BinaryReader decodeReader = new BinaryReader(stream))
                            {
                                while (FindStartOfImage(decodeReader, stream))
                                {
                                    if (cancelDecode)
                                        break;

                                    // A marker too close to the end for a full pixel block is
                                    // skipped; the next search then reaches the end of the file
                                    // and the loop stops.
                                    if (stream.Position > stream.Length - nTempByte)
                                        continue;

                                    decodeProgress.UpdatePercent(stream.Position, stream.Length);
                                    long time = decodeReader.ReadInt64();

                                    // After the timestamp, the frame's bytes are copied into
                                    // tempResult, which is reused for every frame.
                                    using (IBytePointer pointer = new SafeBytePointer(decodeReader.ReadBytes(nTempByte), 0))
                                    using (IBytePointer output = new SafeBytePointer(tempResult, 0))
                                        MemoryHelper.Copy(pointer, output, nTempByte);

                                    // DateObs is the stream start plus the stored offset; an
                                    // offset of 1500 gives 1.5 seconds after streaming began.
                                    fitsHeader.DateObs =streamStart.AddMilliseconds(time);
                                    // Output names are filename followed by the zero-based frame
                                    // index and .fit, placed in filepath.
                                    FITSParser.SaveFitsFile(String.Format("{0}\\{1}{2}.fit", filepath, filename, nImage), fitsHeader, tempResult, false);
                                    ++nImage;
                                }
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        DebugReporter.WriteMessage(err.Message);
                    }

                    nImage = 0;
                    decodeProgress.Complete();
                    state.Value = FastModeTempFileWriterState.Idle;
                }
            }
        }
    }
    public class FastModeTempSERFileWriter : FastModeTempFileWriter, IFastModeTempFileWriter
    {
        /// <summary>
        /// Writes every decoded frame into one SER file, passing the raw bytes through unchanged.
        /// </summary>
        SERCreator creator;
        public FastModeTempSERFileWriter(ITimingHelper timing, string dataDir)
            : base(timing, dataDir)
        {
            creator = new SERCreator();
        }

        protected override void Thread_DecodeMain()
        {
            while (!isDecodeThreadFinished)
            {
                decodeARE.WaitOne();
                if (isDecodeThreadFinished)
                    return;
                lock (padlock)
                {
                    if (!File.Exists(tempFile) || state.Value != FastModeTempFileWriterState.Decoding)
                        continue;
                    if (writer != null)
                    {
                        writer.Close();
                        writer = null;
                    }
                    int nImage = 0;
                    bool opened = false;
                    using (FileStream stream = new FileStream(tempFile, FileMode.Open))
                    {
                        using (BinaryReader decodeReader = new BinaryReader(stream))
                        {
                            try
                            {
                                // The expected frame count given to Open is nTempImagesMax. The
                                // opened flag makes the finally block call Close only after Open
                                // succeeded, passing the number of frames actually written.
                                creator.Open(filepath + "/" + filename + ".ser", camera.Subframe.Width.Value.Value, camera.Subframe.Height.Value.Value, camera, nTempImagesMax);
                                opened = true;
                                while (FindStartOfImage(decodeReader, stream))
                                {
                                    if (cancelDecode)
                                        break;

                                    if (stream.Position > stream.Length - nTempByte)
                                        continue;

                                    decodeProgress.UpdatePercent(stream.Position, stream.Length);

                                    // The stored timestamp is read only to move past it; SER
                                    // frames get no time from the temp file.
                                    decodeReader.ReadInt64();
                                    byte[] data = decodeReader.ReadBytes(nTempByte);

                                    creator.WriteFrame(data);

                                    ++nImage;
                                }
                            }
                            catch (Exception err)
                            {
                                DebugReporter.WriteMessage(err.Message);
                            }
                            finally
                            {
                                if (opened)
                                    creator.Close(nImage);
                            }
                        }
                    }

                    // Reached after a cancel, the end of the file or a logged error alike, so the
                    // writer always returns to Idle.
                    decodeProgress.Complete();
                    state.Value = FastModeTempFileWriterState.Idle;
                }
            }

        }
    }
    public class FastModeTempTIFFFileWriter : FastModeTempFileWriter, IFastModeTempFileWriter
    {
        /// <summary>
        /// Writes one TIFF file per decoded frame.
        /// </summary>
        DateTime start;

        public FastModeTempTIFFFileWriter(ITimingHelper timing, string dataDir)
            : base(timing, dataDir)
        {

        }

        protected override void Thread_DecodeMain()
        {
            while (!isDecodeThreadFinished)
            {
                decodeARE.WaitOne();
                if (isDecodeThreadFinished)
                    return;
                lock (padlock)
                {
                    if (!File.Exists(tempFile) || state.Value != FastModeTempFileWriterState.Decoding)
                        continue;
                    if (writer != null)
                    {
                        writer.Close();
                        writer = null;
                    }
                    start = DateTime.Now;
                    ImageDetails details = new ImageDetails(camera.Subframe.X.Value.Value,
                                                    camera.Subframe.Y.Value.Value,
                                                    camera.Subframe.Width.Value.Value,
                                                    camera.Subframe.Height.Value.Value,
                                                    camera.XBin.Value.Value,
                                                    camera.YBin.Value.Value,
                                                    camera.PixelMicronsX.Value,
                                                    camera.PixelMicronsY.Value,
                                                    camera.ExposureTime.Value.Value,
                                                    DateTime.Now,
                                                    camera.BayerOffsetX.Value,
                                                    camera.BayerOffsetY.Value);

                    int nImage = 0;
                    try
                    {
                        using (FileStream stream = new FileStream(tempFile, FileMode.Open))
                        {
                            using (BinaryReader decodeReader = new BinaryReader(stream))
                            {
                                while (FindStartOfImage(decodeReader, stream))
                                {
                                    if (cancelDecode)
                                        break;

                                    if (stream.Position > stream.Length - nTempByte)
                                        continue;

                                    decodeProgress.UpdatePercent(stream.Position, stream.Length);

                                    decodeReader.ReadInt64();
                                    using (IBytePointer pointer = new SafeBytePointer(decodeReader.ReadBytes(nTempByte), 0))
                                    using (IBytePointer output = new SafeBytePointer(tempResult, 0))
                                        MemoryHelper.Copy(pointer, output, nTempByte);

                                    // Each frame is wrapped in a MonoImage with the shared details
                                    // and saved as filename plus index with .tif. The time each
                                    // save takes is logged.
                                    MonoImage image = new MonoImage(details, tempResult, null);
                                    String saveFile = String.Format("{0}\\{1}{2}.tif", filepath, filename, nImage);
                                    Stopwatch sw = Stopwatch.StartNew();
                                    BitmapSaver.SaveMono(saveFile, ImageSaveType.TIFF, image);
                                    long elapsed = sw.ElapsedMilliseconds;
                                    DebugReporter.WriteMessage(String.Format("Writing TIFF took {0}ms", elapsed));
                                    ++nImage;
                                }
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        DebugReporter.WriteMessage(err.Message);
                    }

                    nImage = 0;
                    decodeProgress.Complete();
                    state.Value = FastModeTempFileWriterState.Idle;
                }
            }
        }
    }
}
