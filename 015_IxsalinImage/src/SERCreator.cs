/*
 * Writes a SER video file of 16-bit frames. Open creates the file, writes the header with the
 * frame count set to the expected maximum, and sizes a buffer of two bytes per pixel. Each
 * WriteFrame appends one frame's raw bytes and records the milliseconds elapsed since Open. Close
 * patches the frame count if fewer frames arrived, appends one 8-byte timestamp per recorded
 * frame, then closes the file. Open must come first, since the writer, stopwatch, timestamp list
 * and buffer are all created there.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

using Ixsalin.Core;

#endregion

namespace Ixsalin.Image
{
    public class SERCreator
    {
        private byte[] id;

        private int luid;

        private int colourid;

        private int littleEndian;

        private int width;

        private int height;

        private int pixelDepthPerPlane;

        private int frameCount;

        private byte[] observer;

        private byte[] instrument;

        private byte[] telescope;

        private long dateTime;

        private long dateTimeUTC;

        private BinaryWriter writer;
        private int maxNumImages;
        private DateTime start;
        private Stopwatch sw;
        private List<long> offsets;

        private byte[] tempBytes;
        private ushort[] tempResult;
        private int nTempByte;
        private int maxTempBytes;

        public SERCreator()
        {
            id = Encoding.ASCII.GetBytes("LUCAM-RECORDER");
            luid = 0;
            littleEndian = 0;
            pixelDepthPerPlane = 16;
        }

        public void Open(string fileName, int width, int height, ICamera2 camera, int maxNumImages)
        {
            writer = new BinaryWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write));
            this.maxNumImages = maxNumImages;
            offsets = new List<long>();

            colourid = (camera.ColourType.Value == CameraColourType.Colour) ? 8: 0;
            this.width = width;
            this.height = height;
            // Close overwrites this count when fewer than maxNumImages frames are written.
            frameCount = maxNumImages;

            List<byte> observerBytes = new List<byte>();
            string username = Environment.UserName;
            // Each character is cast to a byte, which keeps only its low 8 bits, and the result is
            // padded with zero bytes up to 40.
            foreach (char u in username)
            {
                observerBytes.Add((byte) u);
            }

            for (int i = observerBytes.Count; i < 40; ++i)
            {
                observerBytes.Add((byte)0);
            }

            observer = observerBytes.ToArray();

            List<byte> instrumentBytes = new List<byte>();
            string instrumentName = camera.Name.Value;
            foreach (char u in instrumentName)
            {
                instrumentBytes.Add((byte)u);
            }

            for (int i = instrumentBytes.Count; i < 40; ++i)
            {
                instrumentBytes.Add((byte)0);
            }

            instrument = instrumentBytes.ToArray();

            telescope = new byte[40];
            // The mask clears the top four bits; for the UTC value, this strips the DateTime kind
            // flags that ToBinary stores in the top two bits.
            dateTime = DateTime.Now.Ticks & 0x0FFFFFFFFFFFFFFF;
            start = DateTime.UtcNow;
            dateTimeUTC = start.ToBinary() & 0x0FFFFFFFFFFFFFFF;

            sw = Stopwatch.StartNew();

            // With names of at most 40 characters, the header is 14 + 7 × 4 + 3 × 40 + 2 × 8 = 178
            // bytes, and frame data follows straight after it.
            WriteHeader();

            SetupArrays(width * height);
        }

        private void WriteHeader()
        {
            writer.Write(id);
            writer.Write(luid);
            writer.Write(colourid);
            writer.Write(littleEndian);
            writer.Write(width);
            writer.Write(height);
            writer.Write(pixelDepthPerPlane);
            writer.Write(frameCount);
            writer.Write(observer);
            writer.Write(instrument);
            writer.Write(telescope);
            writer.Write(dateTime);
            writer.Write(dateTimeUTC);
        }

        private void SetupArrays(int nPixel)
        {
            // A 640 × 480 frame needs 614,400 bytes. The buffer is reused when it is large enough,
            // but nTempByte is reset to the current frame size on every call.
            int numMinBytes = 2 * nPixel;
            nTempByte = numMinBytes;
            if (tempBytes != null && maxTempBytes >= numMinBytes)
            {
                return;
            }

            maxTempBytes = numMinBytes;
            tempBytes = new byte[numMinBytes];
            tempResult = new ushort[nPixel];
        }

		public void WriteFrame(ushort[] img)
		{
		    long time = sw.ElapsedMilliseconds;

		    using (IBytePointer dataPointer = new SafeBytePointer(img, 0))
		    using (IBytePointer tempPointer = new SafeBytePointer(tempBytes, 0))
		    {
		        // Copies the pixel array into the byte buffer so the frame can go through
		        // BinaryWriter's byte-array overload.
		        MemoryHelper.Copy(dataPointer, tempPointer, nTempByte);
            }

		    try
		    {
		        writer.Write(tempBytes, 0, nTempByte);
		        // The time is taken before the write but recorded only after it succeeds, so the
		        // trailer gets one entry per completed write.
		        offsets.Add(time);
		    }
		    catch (ObjectDisposedException ode)
		    {
		        // A write after Close is logged and the frame is dropped; any other failure is
		        // logged and rethrown.
		        DebugReporter.WriteMessage("Tried to write to SER file when it was already closed\n" + ode);
		    }
		    catch (Exception ex)
		    {
		        DebugReporter.WriteMessage("Exception whilst writing to SER file\n"+ex);
		        throw;
		    }
		}

        public void WriteFrame(byte[] img)
        {
            long time = sw.ElapsedMilliseconds;

            try
            {
                // The array must already be in file order and hold at least nTempByte bytes, that
                // is 2 × width × height.
                writer.Write(img, 0, nTempByte);
                offsets.Add(time);
            }
            catch (ObjectDisposedException ode)
            {
                DebugReporter.WriteMessage("Tried to write to SER file when it was already closed\n" + ode);
            }
            catch (Exception ex)
            {
                DebugReporter.WriteMessage("Exception whilst writing to SER file\n" + ex);
                throw;
            }
        }

        public void Close(int framesWritten)
        {
            sw.Reset();

            try
            {
                if (framesWritten < maxNumImages)
                {
                    // Offset 38 is the frame count, after the 14 id bytes and six 4-byte ints. The
                    // writer then seeks back to the end so the trailer follows the last frame.
                    writer.Seek(38, SeekOrigin.Begin);
                    writer.Write(framesWritten);
                    writer.Seek(0, SeekOrigin.End);
                }

                foreach (long time in offsets)
                {
                    // A frame recorded at 250 ms gets start.AddMilliseconds(250), masked like the
                    // header time.
                    writer.Write(start.AddMilliseconds(time).ToBinary() & 0x0FFFFFFFFFFFFFFF);
                }
            }
            catch (ObjectDisposedException ode)
            {
                DebugReporter.WriteMessage("Tried to close SER file when it was already closed\n" + ode);
            }
            catch (Exception ex)
            {
                DebugReporter.WriteMessage("IOException whilst closing SER file\n" + ex);
            }

            // Failures above are logged but not rethrown, so the writer is closed even when
            // patching or the trailer fails.
            writer.Close();
        }
    }
}
