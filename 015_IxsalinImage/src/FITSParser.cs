/*
 * Reads and writes 16-bit FITS images. Readers get the bytes in one of three ways: the whole file
 * in a byte array, a BinaryReader, or a memory-mapped file. Each reader passes the 80-character
 * header cards up to END to FITSHeader, jumps to the next 2880-byte boundary, and decodes
 * big-endian 16-bit samples with BZERO/BSCALE. The GetDetails overloads must run before the
 * GetData overloads, because they leave index (or the reader) at the data start. The TryRead
 * wrappers turn the decoded pixels into mono or colour images. Writers first hide a 16-character
 * checksum, made from a CRC-16 of the central third of the image, in the low bits of the first 128
 * pixels, then write the header, the pixel bytes and zero padding.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;
using Ixsalin.Core;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Ixsalin.Image
{
    // http://archive.stsci.edu/fits/fits_standard/fits_standard.html
    public class FITSParser
    {
        /// <summary>
        /// Decodes the file through the ushort[] GetImageDetails and wraps the result in a
        /// MonoImage. rawPixels works as a request flag: when the caller passes any non-null array,
        /// it is replaced by a copy of NmrPixel decoded values; when it is null it stays null. On
        /// failure both outputs are null and false is returned. The image type read from the header
        /// is discarded here.
        /// </summary>
        public static bool TryReadFitsFileMono(
            string path,
            out IMonoImage image,
            ref ushort[] rawPixels,
            IHotPixelRemoverMono hotPixelRemover = null,
            double exposureSecs = 1.0)
        {
            IImageDetails details; ushort[] rPixels; ImageType? imageType;
            bool success = GetImageDetails(path, out details, out rPixels, out imageType, exposureSecs);
            if (!success)
            {
                rawPixels = null;
                image = null;
                return false;
            }
            // Only whether rawPixels is null matters; the contents and length of the incoming
            // array are never read, and the reference is overwritten.
            if (rawPixels != null)
            {
                rawPixels = PixelListHelper.MakeCopy(rPixels, details.NmrPixel());
            }
            // The image receives rPixels, the array decoded by GetImageDetails, rather than the
            // array stored in rawPixels.
            image = new MonoImage(details, rPixels, hotPixelRemover);
            return true;
        }

        /// <summary>
        /// Passes a null rawPixels, so the inner overload makes no raw copy.
        /// </summary>
        public static bool TryReadFitsFileMono(
            string path,
            out IMonoImage image,
            IHotPixelRemoverMono hotPixelRemover = null,
            double exposureSecs = 1.0)
        {
            ushort[] rawPixels = null;
            return TryReadFitsFileMono(path, out image, ref rawPixels, hotPixelRemover, exposureSecs);
        }

        /// <summary>
        /// Adapter for callers that hold an IImage: forwards every argument and returns the same
        /// success flag, with the mono image typed as IImage.
        /// </summary>
        public static bool TryReadFitsFileMono(
            string path,
            out IImage image,
            ref ushort[] rawPixels,
            IHotPixelRemoverMono hotPixelRemover = null,
            double exposureSecs = 1.0)
        {
            IMonoImage iImage;
            bool success = TryReadFitsFileMono(path, out iImage, ref rawPixels, hotPixelRemover, exposureSecs);
            image = iImage;
            return success;
        }

        /// <summary>
        /// Passes a null rawPixels, so no raw copy is made; the debayer goes through to the
        /// ColourImage unchanged.
        /// </summary>
        public static bool TryReadFitsFileColour(
            string path,
            out IColourImage image,
            IDebayer debayer,
            double exposureSecs = 1.0)
        {
            ushort[] rawPixels = null;
            return TryReadFitsFileColour(path, out image, ref rawPixels, debayer, exposureSecs);
        }

        /// <summary>
        /// Colour version of the mono reader, with the same rawPixels rule. The difference: when a
        /// copy is requested, the copy, not the decoded array, becomes the source of the image's
        /// pixel list.
        /// </summary>
        public static bool TryReadFitsFileColour(
            string path,
            out IColourImage image,
            ref ushort[] rawPixels,
            IDebayer debayer,
            double exposureSecs = 1.0)
        {
            IImageDetails details; ushort[] imageData; ImageType? imageType;
            bool success = GetImageDetails(path, out details, out imageData, out imageType,
                exposureSecs);
            if (!success)
            {
                rawPixels = null;
                image = null;
                return false;
            }
            ushort[] pixels = imageData;
            if (rawPixels != null)
            {
                rawPixels = PixelListHelper.MakeCopy(imageData, details.NmrPixel());
                // From here on, the array handed to PixelList is the one the caller now holds in
                // rawPixels.
                pixels = rawPixels;
            }
            // Width and height come from the parsed header details, so the list's shape matches
            // the decoded pixel count width × height.
            IPixelList list = new PixelList(pixels, details.Width, details.Height);
            image = new ColourImage(details, list, debayer);
            return true;
        }

        /// <summary>
        /// Adapter that exposes the colour result as IImage, with the same arguments and success
        /// flag as the typed overload.
        /// </summary>
        public static bool TryReadFitsFileColour(
            string path,
            out IImage image,
            ref ushort[] rawPixels,
            IDebayer debayer,
            double exposureSecs = 1.0)
        {
            IColourImage iImage;
            bool success = TryReadFitsFileColour(path, out iImage, ref rawPixels, debayer, exposureSecs);
            image = iImage;
            return success;
        }

        /// <summary>
        /// Parses header cards from a byte buffer, starting at index. It reads 80 bytes at a time
        /// and feeds each card to FITSHeader.TryAddLine until the header reports End or less than a
        /// full card remains. index is then rounded up to the next 2880-byte block, which is where
        /// the data starts. It always returns true, even if END was never seen.
        /// </summary>
        private static bool GetDetails(byte[] bytes, ref int index,
            out IImageDetails details, out FITSHeader header,
            double exposureSecs = 1.0, int x = 0, int y = 0)
        {
            header = new FITSHeader();
            bool end = false;

            // The length test stops the loop before a partial card could be read past the end of
            // the array.
            while (!end && index + 80 <= bytes.Length)
            {
                StringBuilder sb = new StringBuilder();
                for (int byteIndex = 0; byteIndex < 80; byteIndex++)
                {
                    // Each byte becomes one char, so the card text is read as single-byte
                    // characters, as FITS header cards are ASCII.
                    sb.Append((char)bytes[index + byteIndex]);
                }
                String line = sb.ToString();

                // The END card is counted too, so the block rounding below includes it.
                index += 80;

                FITSHeaderAddStatus status = header.TryAddLine(line);
                if (status == FITSHeaderAddStatus.End)
                {
                    end = true;
                    break;
                }
            }

            // Worked example: 5 cards leave index 400, (400+2879)/2880 = 1, so index becomes 2880.
            // 37 cards give 2960, which becomes 5760.
            int nBlock = (index + 2879) / 2880;
            index = nBlock * 2880;

            // The value -1 tells the method to take the exposure from the header; any other value
            // overrides it.
            TimeSpan exposureTime = exposureSecs == -1 ? TimeSpan.FromSeconds(header.ExposureSecs) : TimeSpan.FromSeconds(exposureSecs);

            // x and y pass through unchanged as the first two values of the details. The other
            // values come straight from the parsed header.
            details = new ImageDetails(x, y, header.Width, header.Height,
                header.XBinning, header.YBinning, header.XPixSize, header.YPixSize,
                exposureTime, header.DateObs,
                header.BayOffX, header.BayOffY, header.Gain, header.Offset, header.Filter,
                header.SetTemp, header.CCDTemp);
            return true;
        }

        /// <summary>
        /// Pointer version for memory-mapped data. It works like the array version, but nothing
        /// bounds the read, so the mapped memory must contain an END card.
        /// </summary>
        private unsafe static bool GetDetails(byte* bytes, ref int index,
            out IImageDetails details, out FITSHeader header,
            double exposureSecs = 1.0, int x = 0, int y = 0)
        {
            header = new FITSHeader();
            bool end = false;

            // The only way out of this loop is the End status from TryAddLine.
            while (!end)
            {
                StringBuilder sb = new StringBuilder();
                for (int byteIndex = 0; byteIndex < 80; byteIndex++)
                {
                    sb.Append((char)bytes[index + byteIndex]);
                }
                String line = sb.ToString();

                index += 80;

                FITSHeaderAddStatus status = header.TryAddLine(line);
                if (status == FITSHeaderAddStatus.End)
                {
                    end = true;
                    break;
                }
            }

            // Same rounding to a 2880-byte boundary as the array version. index ends at the data
            // start, as a byte offset from the pointer.
            int nBlock = (index + 2879) / 2880;
            index = nBlock * 2880;

            TimeSpan exposureTime = exposureSecs == -1 ? TimeSpan.FromSeconds(header.ExposureSecs) : TimeSpan.FromSeconds(exposureSecs);

            details = new ImageDetails(x, y, header.Width, header.Height,
                header.XBinning, header.YBinning, header.XPixSize, header.YPixSize,
                exposureTime, header.DateObs,
                header.BayOffX, header.BayOffY, header.Gain, header.Offset, header.Filter,
                header.SetTemp, header.CCDTemp);

            return true;
        }

        /// <summary>
        /// Stream version: consumes cards from the reader, and index only counts the bytes read,
        /// because a BinaryReader has no random access. ReadByte throws at end of stream if no END
        /// card appears.
        /// </summary>
        private static bool GetDetails(BinaryReader reader, ref int index,
            out IImageDetails details, out FITSHeader header,
            double exposureSecs = 1.0, int x = 0, int y = 0)
        {
            header = new FITSHeader();
            bool end = false;

            while (!end)
            {
                StringBuilder sb = new StringBuilder();
                for (int byteIndex = 0; byteIndex < 80; byteIndex++)
                {
                    sb.Append((char)reader.ReadByte());
                }
                String line = sb.ToString();

                index += 80;

                FITSHeaderAddStatus status = header.TryAddLine(line);
                if (status == FITSHeaderAddStatus.End)
                {
                    end = true;
                    break;
                }
            }

            // Here nBlock holds a byte offset, not a block count. Example: index 400 rounds to
            // 2880, so 2480 padding bytes are skipped.
            int nBlock = (index + 2879) / 2880 * 2880;
            // Skipping moves the reader to the data start, but index is left at the end of the
            // last card.
            reader.ReadBytes(nBlock - index);

            // This overload has no -1 case: the given exposureSecs always becomes the exposure
            // time.
            details = new ImageDetails(x, y, header.Width, header.Height,
                header.XBinning, header.YBinning, header.XPixSize, header.YPixSize,
                TimeSpan.FromSeconds(exposureSecs), header.DateObs,
                header.BayOffX, header.BayOffY, header.Gain, header.Offset, header.Filter,
                header.SetTemp, header.CCDTemp);
            return true;
        }

        /// <summary>
        /// Decodes nPixel big-endian 16-bit words, starting at byte index, into a new double array.
        /// index itself is not advanced. Every result goes through a ushort cast before it is
        /// stored, so the doubles hold whole numbers. The caller must ensure that 2*nPixel bytes
        /// follow index.
        /// </summary>
        private unsafe static bool GetData(byte[] byteArray, ref int index, int nPixel,
            double bScale, double bZero, out double[] imageData)
        {
            imageData = new double[nPixel];
            IBytePointer bPointer = byteArray.GetBytePointer(index);
            byte* bPixels = bPointer.Pointer;

            // A BSCALE within 0.0001 of 1 counts as exactly 1, and the multiply is skipped.
            if (Equation.Compare(bScale, 1, 0.0001) == InEquality.EqualTo)
            {
                unchecked
                {
                    for (int pixelIndex = 0; pixelIndex < nPixel; pixelIndex++)
                    {
                        // The high byte comes first: bytes 0x01 0x02 give 0x0102 = 258. With BZERO
                        // 0 the stored value is 258.
                        ushort value = (ushort)((*bPixels << 8) + bPixels[1]);
                        imageData[pixelIndex] = (ushort)(value + bZero);
                        bPixels += 2;
                    }
                }
            }
            else
            {
                unchecked
                {
                    for (int pixelIndex = 0; pixelIndex < nPixel; pixelIndex++)
                    {
                        ushort value = (ushort)((*bPixels << 8) + bPixels[1]);
                        imageData[pixelIndex] = (ushort)(value * bScale + bZero);
                        bPixels += 2;
                    }
                }
            }
            // Releases the pointer got from GetBytePointer, once the loop no longer reads through
            // bPixels.
            bPointer.Shutdown();
            return true;
        }

        /// <summary>
        /// ushort version of the decoder, with the same big-endian read and BZERO/BSCALE rule. The
        /// GetImageDetails callers run HasPixelData first, so the pointer loop stays inside
        /// byteArray.
        /// </summary>
        private unsafe static bool GetData(byte[] byteArray, ref int index, int nPixel,
            double bScale, double bZero, out ushort[] imageData)
        {
            imageData = new ushort[nPixel];
            IBytePointer bPointer = byteArray.GetBytePointer(index);
            byte* bPixels = bPointer.Pointer;

            if (Equation.Compare(bScale, 1, 0.0001) == InEquality.EqualTo)
            {
                unchecked
                {
                    for (int pixelIndex = 0; pixelIndex < nPixel; pixelIndex++)
                    {
                        ushort value = (ushort)((*bPixels << 8) + bPixels[1]);
                        imageData[pixelIndex] = (ushort)(value + bZero);
                        bPixels += 2;
                    }
                }
            }
            else
            {
                unchecked
                {
                    for (int pixelIndex = 0; pixelIndex < nPixel; pixelIndex++)
                    {
                        ushort value = (ushort)((*bPixels << 8) + bPixels[1]);
                        imageData[pixelIndex] = (ushort)(value * bScale + bZero);
                        bPixels += 2;
                    }
                }
            }
            bPointer.Shutdown();
            return true;
        }

        /// <summary>
        /// Writes the decoded values straight into the editor's pixel buffer. The editor must
        /// already hold at least nPixel pixels, so callers run SetPixels before this.
        /// </summary>
        private unsafe static bool GetData(byte[] byteArray, ref int index, int nPixel,
            double bScale, double bZero, IPixelListEditor pixels)
        {
            IBytePointer bPointer = byteArray.GetBytePointer(index);
            byte* bPixels = bPointer.Pointer;

            using (IUShortPointer pPointer = pixels.CreatePixelPointer())
            {
                ushort* uPixels = pPointer.Pointer;
                if (Equation.Compare(bScale, 1, 0.0001) == InEquality.EqualTo)
                {
                    unchecked
                    {
                        for (int pixelIndex = 0; pixelIndex < nPixel; pixelIndex++)
                        {
                            ushort value = (ushort)((*bPixels << 8) + bPixels[1]);
                            uPixels[pixelIndex] = (ushort)(value + bZero);
                            bPixels += 2;
                        }
                    }
                }
                else
                {
                    unchecked
                    {
                        for (int pixelIndex = 0; pixelIndex < nPixel; pixelIndex++)
                        {
                            ushort value = (ushort)((*bPixels << 8) + bPixels[1]);
                            uPixels[pixelIndex] = (ushort)(value * bScale + bZero);
                            bPixels += 2;
                        }
                    }
                }
            }

            bPointer.Shutdown();
            return true;
        }

        /// <summary>
        /// Decodes from a raw pointer. Only the local pointer copy moves forward by index, and
        /// index stays as it is. No Shutdown call is made, because the pointer belongs to the
        /// caller's IBytePointer.
        /// </summary>
        private unsafe static bool GetData(byte* byteArray, ref int index, int nPixel,
            double bScale, double bZero, IPixelListEditor pixels)
        {
            byteArray += index;
            using (IUShortPointer pPointer = pixels.CreatePixelPointer())
            {
                ushort* uPixels = pPointer.Pointer;
                if (Equation.Compare(bScale, 1, 0.0001) == InEquality.EqualTo)
                {
                    unchecked
                    {
                        for (int pixelIndex = 0; pixelIndex < nPixel; pixelIndex++)
                        {
                            ushort value = (ushort)((*byteArray << 8) + byteArray[1]);
                            uPixels[pixelIndex] = (ushort)(value + bZero);
                            byteArray += 2;
                        }
                    }
                }
                else
                {
                    unchecked
                    {
                        for (int pixelIndex = 0; pixelIndex < nPixel; pixelIndex++)
                        {
                            ushort value = (ushort)((*byteArray << 8) + byteArray[1]);
                            uPixels[pixelIndex] = (ushort)(value * bScale + bZero);
                            byteArray += 2;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Pulls 2*nPixel bytes from the reader's current position, which GetDetails left at the
        /// data start. BinaryReader.ReadByte throws EndOfStreamException if the file ends early.
        /// </summary>
        private unsafe static bool GetData(BinaryReader reader, ref int index, int nPixel,
            double bScale, double bZero, IPixelListEditor pixels)
        {
            using (IUShortPointer pPointer = pixels.CreatePixelPointer())
            {
                ushort* uPixels = pPointer.Pointer;
                if (Equation.Compare(bScale, 1, 0.0001) == InEquality.EqualTo)
                {
                    unchecked
                    {
                        for (int pixelIndex = 0; pixelIndex < nPixel; pixelIndex++)
                        {
                            // C# evaluates the operands from left to right, so the first ReadByte
                            // supplies the high byte, as big-endian FITS data needs.
                            ushort value = (ushort)((reader.ReadByte() << 8) + reader.ReadByte());
                            uPixels[pixelIndex] = (ushort)(value + bZero);
                        }
                    }
                }
                else
                {
                    unchecked
                    {
                        for (int pixelIndex = 0; pixelIndex < nPixel; pixelIndex++)
                        {
                            ushort value = (ushort)((reader.ReadByte() << 8) + reader.ReadByte());
                            uPixels[pixelIndex] = (ushort)(value * bScale + bZero);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Double version: loads the whole file into memory, parses the header, checks that the
        /// data fits, then decodes. It returns false with null outputs if the file is missing or
        /// too short for width × height samples. imageType is Colour or Mono when the header
        /// carries a colour flag, and null otherwise.
        /// </summary>
        public static bool GetImageDetails(string path, out IImageDetails details, out double[] imageData,
            out ImageType? imageType, double exposureSecs = 1.0, int x = 0, int y = 0)
        {
            bool success = false;
            Stopwatch timer = Stopwatch.StartNew();
            if (!File.Exists(path))
            {
                imageData = null;
                details = null;
                imageType = null;
                return false;
            }

            byte[] byteArray = null;
            // The StreamReader is only used for its BaseStream, so the bytes are read raw with no
            // text decoding. The int cast limits this path to files whose length fits in an int.
            using (StreamReader sr = new StreamReader(path))
            {
                int fileLength = (int)sr.BaseStream.Length;
                byteArray = new byte[fileLength];
                sr.BaseStream.Read(byteArray, 0, fileLength);
            }

            int index = 0;

            FITSHeader header;
            success = GetDetails(byteArray, ref index, out details, out header,
                exposureSecs, x, y);
            int width = header.Width;
            int height = header.Height;
            // The pointer loops in GetData do no bounds checks of their own, so this guard keeps
            // them inside byteArray.
            if (!HasPixelData(byteArray.Length, index, width, height))
            {
                imageData = null;
                details = null;
                imageType = null;
                return false;
            }
            int nPixel = width * height;

            double bZero = header.BZero;
            double bScale = header.BScale;

            // This allocation is replaced: GetData assigns a new array to its out parameter.
            imageData = new double[nPixel];
            success = GetData(byteArray, ref index, nPixel, bScale, bZero, out imageData);

            if (header.HasColourValue) imageType = header.IsColour ? ImageType.Colour : ImageType.Mono;
            else imageType = null;

            return success;
        }

        /// <summary>
        /// ushort version, used by the TryRead wrappers. It follows the same path as the double
        /// version, and also returns false for an empty file.
        /// </summary>
        public static bool GetImageDetails(string path, out IImageDetails details, out ushort[] imageData,
            out ImageType? imageType, double exposureSecs = 1.0, int x = 0, int y = 0)
        {
            Stopwatch timer = Stopwatch.StartNew();
            if (!File.Exists(path))
            {
                imageData = null;
                details = null;
                imageType = null;
                return false;
            }

            byte[] byteArray = null;
            using (StreamReader sr = new StreamReader(path))
            {
                int fileLength = (int)sr.BaseStream.Length;
                byteArray = new byte[fileLength];
                sr.BaseStream.Read(byteArray, 0, fileLength);
            }

            // An empty file has no cards, so it is turned down before any header parsing.
            if (byteArray.Length == 0)
            {
                imageData = null;
                details = null;
                imageType = null;
                return false;
            }

            int index = 0;

            FITSHeader header;
            GetDetails(byteArray, ref index, out details, out header,
                exposureSecs, x, y);
            int width = header.Width;
            int height = header.Height;
            if (!HasPixelData(byteArray.Length, index, width, height))
            {
                imageData = null;
                details = null;
                imageType = null;
                return false;
            }
            int nPixel = width * height;

            double bZero = header.BZero;
            double bScale = header.BScale;

            imageData = new ushort[nPixel];
            // GetData always returns true, so its result is ignored and success is reported below.
            GetData(byteArray, ref index, nPixel, bScale, bZero, out imageData);

            if (header.HasColourValue) imageType = header.IsColour ? ImageType.Colour : ImageType.Mono;
            else imageType = null;

            return true;
        }

        /// <summary>
        /// Decodes into a caller-supplied pixel editor by streaming the file through a BinaryReader
        /// instead of loading it whole. If the file is missing, the editor is reset to 0×0. Unlike
        /// the byte-array overloads, nothing compares the header's size with the file length, so a
        /// short file ends in an EndOfStreamException.
        /// </summary>
        public static bool GetImageDetails(string path, out IImageDetails details, IPixelListEditor pixels,
            out ImageType? imageType, double exposureSecs = 1.0, int x = 0, int y = 0)
        {
            Stopwatch timer = Stopwatch.StartNew();
            if (!File.Exists(path))
            {
                pixels.SetPixels(0, 0);
                details = null;
                imageType = null;
                return false;
            }

            // FileShare.Read lets other readers keep the file open while it is decoded.
            using (BinaryReader reader = new BinaryReader(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                int index = 0;
                FITSHeader header;
                GetDetails(reader, ref index, out details, out header,
                    exposureSecs, x, y);
                int width = header.Width;
                int height = header.Height;
                int nPixel = width * height;

                double bZero = header.BZero;
                double bScale = header.BScale;

                // The editor is sized from the header before GetData writes through its pixel
                // pointer.
                pixels.SetPixels(width, height);
                GetData(reader, ref index, nPixel, bScale, bZero, pixels);

                if (header.HasColourValue) imageType = header.IsColour ? ImageType.Colour : ImageType.Mono;
                else imageType = null;
            }
            return true;
        }

        /// <summary>
        /// Memory-mapped version with the same flow as the stream overload. An invalid mapping
        /// resets the editor to 0×0 and returns false.
        /// </summary>
        public unsafe static bool GetImageDetails(IIxsalinMemoryMappedFileReader file, out IImageDetails details,
            IPixelListEditor pixels, out ImageType? imageType, double exposureSecs = 1.0, int x = 0, int y = 0)
        {
            Stopwatch timer = Stopwatch.StartNew();
            if (!file.IsValid)
            {
                pixels.SetPixels(0, 0);
                details = null;
                imageType = null;
                return false;
            }

            // The byte pointer stays valid until the using block ends, which covers both header
            // parsing and pixel decoding.
            using (IBytePointer bPointer = file.CreateBytePointer())
            {
                byte* bArray = bPointer.Pointer;
                int index = 0;
                FITSHeader header;
                GetDetails(bArray, ref index, out details, out header,
                    exposureSecs, x, y);
                int width = header.Width;
                int height = header.Height;
                int nPixel = width * height;

                double bZero = header.BZero;
                double bScale = header.BScale;

                pixels.SetPixels(width, height);
                GetData(bArray, ref index, nPixel, bScale, bZero, pixels);

                if (header.HasColourValue) imageType = header.IsColour ? ImageType.Colour : ImageType.Mono;
                else imageType = null;

                return true;
            }
        }

        /// <summary>
        /// Convenience overload that writes every element of uPixels.
        /// </summary>
        public static void SaveFitsFile(Stream outStream, FITSHeader header,
            ushort[] uPixels, bool is8Bit = false)
        {
            SaveFitsFile(outStream, header, uPixels, uPixels.Length, is8Bit);
        }

        /// <summary>
        /// Convenience overload that writes every element of uPixels to a file path.
        /// </summary>
        public static void SaveFitsFile(string path, FITSHeader header,
            ushort[] uPixels, bool is8Bit = false)
        {
            SaveFitsFile(path, header, uPixels, uPixels.Length, is8Bit);
        }

        /// <summary>
        /// Core writer for arrays. It works in this order: embed the checksum into uPixels in
        /// place, write the header, convert the pixels into byteArray, then write the data and
        /// padding. Because the checksum lands in the caller's array, the low bits of up to 128
        /// leading pixels change.
        /// </summary>
        public static unsafe void SaveFitsFile(Stream outstream, FITSHeader header,
            ushort[] uPixels, int nPixel, bool is8Bit = false)
        {
            double bZero = header.BZero;
            double bScale = header.BScale;

            // Disposing a StreamWriter also disposes the stream under it, so outstream is closed
            // when this block ends.
            using (StreamWriter writer = new StreamWriter(outstream))
            {
                // The checksum is computed before it is inserted. GetComputedChecksum only returns
                // a value when the checked centre region starts beyond the first 128 pixels, so
                // the inserted bits never alter the CRC input.
                byte[] ChecksumDat = GetComputedChecksum(uPixels, header.Width, header.Height);
                InsertChecksum(uPixels, header.Width, header.Height, ChecksumDat);

                // An 8-bit output takes one byte per pixel; all other paths take two bytes,
                // big-endian.
                byte[] byteArray = new byte[is8Bit ? nPixel : nPixel * 2];

                header.WriteTo(writer);

                if (is8Bit)
                {
                    IBytePointer bPointer = byteArray.GetBytePointer(0);
                    IBytePointer uPointer = uPixels.GetBytePointer(0);
                    byte* bPixels = bPointer.Pointer, uByte = uPointer.Pointer;

                    ++uByte; // move to major byte skipping minor byte

                    unchecked
                    {
                        // On a little-endian host, pixel 0x1234 is stored as 34 12, so the byte
                        // taken is 0x12. Values are divided by 256 with no BZERO or BSCALE
                        // applied.
                        for (int pixelIndex = 0; pixelIndex < nPixel; pixelIndex++)
                        {
                            *bPixels = *uByte;
                            bPixels++;
                            uByte += 2;
                        }
                    }
                    bPointer.Shutdown();
                    uPointer.Shutdown();
                }
                else if (header.BScale == 1.0 && header.BZero == 0)
                {
                    // Identity scaling: each pixel's two bytes are simply swapped, since on a
                    // little-endian host byte 1 of each ushort is the high byte that FITS puts
                    // first.
                    IBytePointer bPointer = byteArray.GetBytePointer(0);
                    IBytePointer uPointer = uPixels.GetBytePointer(0);
                    byte* bPixels = bPointer.Pointer, uPixelBytePointer = uPointer.Pointer;

                    // The unrolled loop handles 10 pixels (20 bytes) per pass. For nPixel = 25,
                    // lim = 2 covers 20 pixels and the remainder loop does 5.
                    int lim = nPixel / 10;
                    int nRemainingPixels = nPixel % 10;

                    for (int i = 0; i < lim; i++)
                    {
                        *bPixels = uPixelBytePointer[1];
                        *(bPixels + 1) = *uPixelBytePointer;

                        *(bPixels + 2) = uPixelBytePointer[3];
                        *(bPixels + 3) = uPixelBytePointer[2];

                        *(bPixels + 4) = uPixelBytePointer[5];
                        *(bPixels + 5) = uPixelBytePointer[4];

                        *(bPixels + 6) = uPixelBytePointer[7];
                        *(bPixels + 7) = uPixelBytePointer[6];

                        *(bPixels + 8) = uPixelBytePointer[9];
                        *(bPixels + 9) = uPixelBytePointer[8];

                        *(bPixels + 10) = uPixelBytePointer[11];
                        *(bPixels + 11) = uPixelBytePointer[10];

                        *(bPixels + 12) = uPixelBytePointer[13];
                        *(bPixels + 13) = uPixelBytePointer[12];

                        *(bPixels + 14) = uPixelBytePointer[15];
                        *(bPixels + 15) = uPixelBytePointer[14];

                        *(bPixels + 16) = uPixelBytePointer[17];
                        *(bPixels + 17) = uPixelBytePointer[16];

                        *(bPixels + 18) = uPixelBytePointer[19];
                        *(bPixels + 19) = uPixelBytePointer[18];

                        bPixels += 20; uPixelBytePointer += 20;
                    }
                    for (int i = 0; i < nRemainingPixels; i++)
                    {
                        *bPixels = uPixelBytePointer[1];
                        *(bPixels + 1) = *uPixelBytePointer;
                        bPixels += 2; uPixelBytePointer += 2;
                    }
                    bPointer.Shutdown();
                    uPointer.Shutdown();
                }
                else if (bScale == 1.0)
                {
                    // BSCALE is 1 with a non-zero BZERO: the offset is subtracted before the
                    // big-endian split. Example: 40000 - 32768 = 7232 = 0x1C40, written as 0x1C
                    // 0x40.
                    unchecked
                    {
                        for (int i = 0; i < nPixel; i++)
                        {
                            ushort tP = (ushort)(uPixels[i] - bZero);
                            int index = 2 * i;

                            byteArray[index] = (byte)((tP >> 8) & 0xFF);
                            byteArray[index + 1] = (byte)(tP & 0xFF);
                        }
                    }
                }
                else
                {
                    // General scaling: the stored value is round((pixel - BZERO) / BSCALE), kept
                    // as a signed short. Example: pixel 100, BZERO 0, BSCALE 2 gives 50, written
                    // as 0x00 0x32; a result of -1 is written as 0xFF 0xFF.
                    unchecked
                    {
                        for (int i = 0; i < nPixel; i++)
                        {
                            double dP = (uPixels[i] - bZero);

                            // Correctly handle negative pixel values
                            short tP = (short)Math.Round(dP / bScale);
                            int index = 2 * i;

                            byteArray[index] = ((byte)((tP >> 8) & 0xFF));
                            byteArray[index + 1] = (byte)(tP & 0xFF);
                        }
                    }
                }
                // Pixel bytes go directly to outstream, not through the StreamWriter that the
                // header was written with.
                outstream.Write(byteArray, 0, byteArray.Length);
                // FITS requires a 2880 blocksize
                int restCnt = (2880 - byteArray.Length % 2880) % 2880;

                // could be "new byte[restCnt]" if uninitialised (default) values accepted
                byte[] restByteArray = new byte[restCnt];
                for (int i = 0; i < restCnt; i++)
                {
                    restByteArray[i] = 0;
                }
                // Pads the data to a multiple of 2880. Example: 6000 bytes leave 6000 % 2880 =
                // 240, so 2640 zero bytes follow; for 5760 bytes the outer % 2880 makes the
                // padding 0.
                outstream.Write(restByteArray, 0, restByteArray.Length);
            }
        }

        /// <summary>
        /// Creates the target directory, then creates the file with an access rule that gives full
        /// control to the world SID (Everyone), and hands the stream to the stream writer.
        /// File.Create replaces any existing file at path.
        /// </summary>
        public static void SaveFitsFile(string path, FITSHeader header,
            ushort[] uPixels, int nPixel, bool is8Bit = false)
        {
            double bZero = header.BZero;
            double bScale = header.BScale;

            Tools.CreateDirectoryForFile(path);
            FileSecurity fileSecurity = new FileSecurity();
            FileSystemAccessRule rule = new FileSystemAccessRule(
                new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                FileSystemRights.FullControl,
                InheritanceFlags.None,
                PropagationFlags.None,
                AccessControlType.Allow);
            fileSecurity.AddAccessRule(rule);
            using (FileStream outstream = File.Create(path, 4096,
                FileOptions.None, fileSecurity))
            {
                SaveFitsFile(outstream, header, uPixels, nPixel, is8Bit);
            }
        }

        /// <summary>
        /// Pixel-list version of the core writer. One pixel pointer is held for the whole write;
        /// the checksum bits go into the list's own buffer, and all encoding reads come from that
        /// pointer. The branches match the array version: 8-bit, byte swap, offset only, and
        /// scaled.
        /// </summary>
        public unsafe static void SaveFitsFile(Stream outstream, FITSHeader header,
            IPixelList pixelList, bool is8Bit = false)
        {
            double bZero = header.BZero;
            double bScale = header.BScale;

            // The list's own NmrPixel sets the output size, while the checksum uses the header's
            // width and height.
            int nPixel = pixelList.NmrPixel;

            using (StreamWriter writer = new StreamWriter(outstream))
            {
                using (IUShortPointer pointer = pixelList.CreatePixelPointer())
                {
                    // Both checksum steps work through the same pointer, so the inserted bits are
                    // visible to the encoding loops that follow.
                    byte[] ChecksumDat = GetComputedChecksum(pointer, header.Width, header.Height);
                    InsertChecksum(pointer, header.Width, header.Height, ChecksumDat);

                    byte[] byteArray = new byte[is8Bit ? nPixel : nPixel * 2];

                    header.WriteTo(writer);

                    if (is8Bit)
                    {
                        IBytePointer bPointer = byteArray.GetBytePointer(0);
                        // The ushort buffer is read as bytes, so that on a little-endian host
                        // uByte+1 lands on each pixel's high byte.
                        byte* bPixels = bPointer.Pointer, uByte = (byte*)pointer.Pointer;

                        ++uByte; // move to major byte skipping minor byte

                        unchecked
                        {
                            for (int pixelIndex = 0; pixelIndex < nPixel; pixelIndex++)
                            {
                                *bPixels = *uByte;
                                bPixels++;
                                uByte += 2;
                            }
                        }
                        bPointer.Shutdown();
                    }
                    else if (header.BScale == 1.0 && header.BZero == 0)
                    {
                        // Same 10-pixel unrolled byte swap as the array writer, reading through
                        // the list's pointer instead of a pinned array.
                        IBytePointer bPointer = byteArray.GetBytePointer(0);
                        byte* bPixels = bPointer.Pointer, uPixelBytePointer = (byte*)pointer.Pointer;

                        int lim = nPixel / 10;
                        int nRemainingPixels = nPixel % 10;

                        for (int i = 0; i < lim; i++)
                        {
                            *bPixels = uPixelBytePointer[1];
                            bPixels[1] = *uPixelBytePointer;

                            bPixels[2] = uPixelBytePointer[3];
                            bPixels[3] = uPixelBytePointer[2];

                            bPixels[4] = uPixelBytePointer[5];
                            bPixels[5] = uPixelBytePointer[4];

                            bPixels[6] = uPixelBytePointer[7];
                            bPixels[7] = uPixelBytePointer[6];

                            bPixels[8] = uPixelBytePointer[9];
                            bPixels[9] = uPixelBytePointer[8];

                            bPixels[10] = uPixelBytePointer[11];
                            bPixels[11] = uPixelBytePointer[10];

                            bPixels[12] = uPixelBytePointer[13];
                            bPixels[13] = uPixelBytePointer[12];

                            bPixels[14] = uPixelBytePointer[15];
                            bPixels[15] = uPixelBytePointer[14];

                            bPixels[16] = uPixelBytePointer[17];
                            bPixels[17] = uPixelBytePointer[16];

                            bPixels[18] = uPixelBytePointer[19];
                            bPixels[19] = uPixelBytePointer[18];

                            bPixels += 20; uPixelBytePointer += 20;
                        }
                        for (int i = 0; i < nRemainingPixels; i++)
                        {
                            *bPixels = uPixelBytePointer[1];
                            bPixels[1] = *uPixelBytePointer;

                            bPixels += 2; uPixelBytePointer += 2;
                        }
                        bPointer.Shutdown();
                    }
                    else
                    {
                        // Both remaining cases read whole ushort values through the typed pointer,
                        // not as bytes.
                        ushort* uBytePointer = pointer.Pointer;
                        if (bScale == 1.0)
                        {
                            unchecked
                            {
                                for (int i = 0; i < nPixel; i++)
                                {
                                    // Example: 40000 with BZERO 32768 becomes 7232, split into
                                    // 0x1C then 0x40.
                                    ushort tP = (ushort)(uBytePointer[i] - bZero);
                                    int index = 2 * i;

                                    byteArray[index] = (byte)((tP >> 8) & 0xFF);
                                    byteArray[index + 1] = (byte)(tP & 0xFF);
                                }
                            }
                        }
                        else
                        {
                            unchecked
                            {
                                for (int i = 0; i < nPixel; i++)
                                {
                                    // The subtraction is done in double, so pixels below BZERO
                                    // turn negative and then round to a negative short.
                                    double dP = (uBytePointer[i] - bZero);

                                    // Correctly handle negative pixel values
                                    short tP = (short)Math.Round(dP / bScale);
                                    int index = 2 * i;

                                    byteArray[index] = ((byte)((tP >> 8) & 0xFF));
                                    byteArray[index + 1] = (byte)(tP & 0xFF);
                                }
                            }
                        }
                    }

                    // The header went through the StreamWriter, while the data and padding go
                    // straight to outstream.
                    outstream.Write(byteArray, 0, byteArray.Length);
                    // FITS requires a 2880 blocksize
                    int restCnt = (2880 - byteArray.Length % 2880) % 2880;
                    // could be "new byte[restCnt]" if uninitialised (default) values accepted
                    byte[] restByteArray = new byte[restCnt];
                    for (int i = 0; i < restCnt; i++)
                    {
                        restByteArray[i] = 0;
                    }
                    // Zero padding up to the next 2880-byte boundary, with the same formula as the
                    // array writer.
                    outstream.Write(restByteArray, 0, restByteArray.Length);
                }
            }
        }

        /// <summary>
        /// Path version for pixel lists: it creates the directory, sets the same world full-control
        /// rule, and delegates to the stream overload.
        /// </summary>
        public static void SaveFitsFile(string path, FITSHeader header,
            IPixelList pixelList, bool is8Bit = false)
        {
            double bZero = header.BZero;
            double bScale = header.BScale;

            Tools.CreateDirectoryForFile(path);
            int nPixel = pixelList.NmrPixel;

            FileSecurity fileSecurity = new FileSecurity();
            FileSystemAccessRule rule = new FileSystemAccessRule(
                new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                FileSystemRights.FullControl,
                InheritanceFlags.None,
                PropagationFlags.None,
                AccessControlType.Allow);
            fileSecurity.AddAccessRule(rule);
            using (FileStream outstream = File.Create(path, 4096,
                FileOptions.None, fileSecurity))
            {
                SaveFitsFile(outstream, header, pixelList, is8Bit);
            }
        }

        /// <summary>
        /// Builds a 16-byte ASCII checksum for the central third of the image: a rectangle of
        /// width/3 × height/3 pixels starting at (width/3, height/3). It returns null when that
        /// rectangle would begin within the first 128 pixels, or when the image looks featureless.
        /// Otherwise it runs a CRC-16 over the rectangle and turns the CRC into four scrambled
        /// 16-bit values, which it then encodes.
        /// </summary>
        private static byte[] GetComputedChecksum(ushort[] pixels, int width, int height)
        {
            //Constants
            int chkWidth = width / 3;
            int chkX = chkWidth;
            int chkHeight = height / 3;
            int chkY = chkHeight;
            int pitch = width * 2;

            // Makes sure the 128 pixels that InsertChecksum changes lie before the checked
            // rectangle. Example: 30×30 gives 10 + 10*30 = 310, so it goes on; 12×12 gives 4 +
            // 4*12 = 52, so it returns null.
            if (chkX + chkY * width < 128)
            {
                return null;
            }

            //See if all the pixels are identical
            ushort refval = pixels[0];
            // The first test looks at up to 128 pixels in row-major order and stops at the first
            // one that differs from pixels[0].
            bool nofeatures = true;
            int ptcount = 0;

            for (int y = 0; y < height && ptcount < 128 && nofeatures; y++)
            {
                for (int x = 0; x < width && ptcount < 128 && nofeatures; x++, ptcount++)
                {
                    int index = y * width + x;
                    if (pixels[index] != refval)
                    {
                        nofeatures = false;
                    }
                }
            }

            //See if all interior pixels are identical
            if (nofeatures)
            {
                // This runs only if those 128 pixels were uniform. If the whole centre rectangle
                // also equals pixels[0], the image is treated as having no features and gets no
                // checksum.
                int yc = 0;
                for (; yc < chkHeight; yc++)
                {
                    int xc = 0;
                    for (; xc < chkWidth; xc++)
                    {
                        int index2 = (chkY + yc) * width + (chkX + xc);
                        if (pixels[index2] != refval)
                        {
                            break;
                        }
                    }
                    if (xc != chkWidth)
                    {
                        break;
                    }
                }

                // yc reaches chkHeight only if every row finished without a break.
                if (yc == chkHeight)
                {
                    return null;
                }
            }

            //Compute the CRC
            int crc;
            unsafe
            {
                fixed (ushort* pixPtr = &pixels[0])
                {
                    // CRCRect works in bytes, so the offset, width and pitch are doubled from
                    // pixel units: offset = 2*chkX + chkY*2*width.
                    crc = CRCRect(((byte*)pixPtr), ((chkX * 2) + (chkY * pitch)), (chkWidth * 2), chkHeight, pitch);
                }
            }

            //Generate digit values
            int[] digits = new int[4];
            // s0 and s1 drive a linear congruential step on int. The multiply overflows, so the
            // result depends on wraparound, the default unchecked arithmetic.
            int s0 = 1664525;
            int s1 = 1013904223;
            int r0;
            r0 = crc;
            for (int p = 0; p < 4; p++)
            {
                r0 = r0 * s0 + s1;
                r0 = r0 * s0 + s1;  // Additional iterations help with some mosaic
                r0 = r0 * s0 + s1;  // pattern poor effects
                // Shifting right by 9 then masking with 0xffff takes 16 bits from the middle of
                // the state. The arithmetic shift of a negative r0 is harmless because of the
                // mask.
                digits[p] = (r0 >> 9) & 0xffff;
            }
            // crc came from a ushort, so only bits 0 to 15 can be set. Each set bit mixes two more
            // steps into all four digits.
            for (int p = 0; p < 16; p++)
            {
                if ((crc & (1 << p)) != 0)
                {
                    for (int q = 0; q < 4; q++)
                    {
                        r0 = r0 * s0 + s1;
                        r0 = r0 * s0 + s1;
                        digits[q] ^= ((r0 >> 9) & 0xffff);
                    }
                }
            }

            //Convert the CRC into an ASCII checksum value
            byte[] encoder = Encoding.ASCII.GetBytes("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789AB");
            // Output is 16 characters, four per digit value.
            byte[] resCsum = new byte[16];
            int cs = crc;

            for (int i = 0; i < 16; i++)
            {
                // Character i uses nibble (i & 3) of digits[i >> 2]. For i = 5 that is bits 4 to 7
                // of digits[1].
                int val = digits[i >> 2];
                val >>= ((i & 0x3) << 2);
                val &= 0xf;
                // The two low bits of cs choose one of four 16-entry rows of the 64-byte alphabet,
                // so the index is at most 3*16 + 15 = 63. cs then moves right one bit per
                // character.
                resCsum[i] = encoder[((cs & 0x3) << 4) + val];
                cs >>= 1;
            }

            return resCsum;
        }

        /// <summary>
        /// Pointer version of the checksum builder, with the same region, flat-image tests, CRC and
        /// encoding. It reads through the list's pixel pointer instead of pinning an array.
        /// </summary>
        private static unsafe byte[] GetComputedChecksum(IUShortPointer pointer, int width, int height)
        {
            //Constants
            int chkWidth = width / 3;
            int chkX = chkWidth;
            int chkHeight = height / 3;
            int chkY = chkHeight;
            int pitch = width * 2;

            if (chkX + chkY * width < 128)
            {
                return null;
            }

            //See if all the pixels are identical
            ushort* pixels = pointer.Pointer;
            // Reads the first pixel through the pointer; the flat-image tests compare against this
            // value.
            ushort refval = *pixels;
            bool nofeatures = true;
            int ptcount = 0;

            for (int y = 0; y < height && ptcount < 128 && nofeatures; y++)
            {
                for (int x = 0; x < width && ptcount < 128 && nofeatures; x++, ptcount++)
                {
                    int index = y * width + x;
                    if (pixels[index] != refval)
                    {
                        nofeatures = false;
                    }
                }
            }

            //See if all interior pixels are identical
            if (nofeatures)
            {
                int yc = 0;
                for (; yc < chkHeight; yc++)
                {
                    int xc = 0;
                    for (; xc < chkWidth; xc++)
                    {
                        int index2 = (chkY + yc) * width + (chkX + xc);
                        if (pixels[index2] != refval)
                        {
                            break;
                        }
                    }
                    if (xc != chkWidth)
                    {
                        break;
                    }
                }

                if (yc == chkHeight)
                {
                    return null;
                }
            }

            //Compute the CRC
            int crc = CRCRect(
                (byte*)pixels, ((chkX * 2) + (chkY * pitch)), (chkWidth * 2), chkHeight, pitch
                );

            //Generate digit values
            int[] digits = new int[4];
            int s0 = 1664525;
            int s1 = 1013904223;
            int r0;
            r0 = crc;
            for (int p = 0; p < 4; p++)
            {
                r0 = r0 * s0 + s1;
                r0 = r0 * s0 + s1;  // Additional iterations help with some mosaic
                r0 = r0 * s0 + s1;  // pattern poor effects
                digits[p] = (r0 >> 9) & 0xffff;
            }
            for (int p = 0; p < 16; p++)
            {
                if ((crc & (1 << p)) != 0)
                {
                    for (int q = 0; q < 4; q++)
                    {
                        r0 = r0 * s0 + s1;
                        r0 = r0 * s0 + s1;
                        digits[q] ^= ((r0 >> 9) & 0xffff);
                    }
                }
            }

            //Convert the CRC into an ASCII checksum value
            byte[] encoder = Encoding.ASCII.GetBytes("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789AB");
            byte[] resCsum = new byte[16];
            int cs = crc;

            for (int i = 0; i < 16; i++)
            {
                int val = digits[i >> 2];
                val >>= ((i & 0x3) << 2);
                val &= 0xf;
                resCsum[i] = encoder[((cs & 0x3) << 4) + val];
                cs >>= 1;
            }

            return resCsum;
        }

        /// <summary>
        /// Writes the checksum bits into the least significant bit of pixels in row-major order,
        /// one bit per pixel and least significant bit of each byte first. 16 bytes use the first
        /// 128 pixels. It returns false and changes nothing if the checksum is null or there are
        /// fewer pixels than bits.
        /// </summary>
        private static bool InsertChecksum(ushort[] pixels, int width, int height, byte[] checksum)
        {
            if (checksum == null)
            {
                return false;
            }

            int bitCount = 8;
            int csumBits = checksum.Length * bitCount;

            if (csumBits > pixels.Length)
            {
                return false;
            }

            for (int count = 0, y = 0; y < height && count < csumBits; y++)
            {
                for (int x = 0; x < width && count < csumBits; count++, x++)
                {
                    byte val = checksum[count / bitCount];
                    // Clearing bit 0 first means a 0 bit always leaves the pixel even, whatever it
                    // was before.
                    ushort pix = (ushort)(pixels[y * width + x] & 0xfffe);
                    int bit = count % bitCount;
                    // Example: checksum byte 0x41 sets bits 0 and 6, so of its eight pixels only
                    // the first and the seventh become odd.
                    if ((val & (1 << bit)) != 0)
                    {
                        pix |= 1;
                    }
                    pixels[y * width + x] = pix;
                }
            }

            return true;
        }

        /// <summary>
        /// Pointer version. The size test uses width × height, since a raw pointer carries no
        /// length.
        /// </summary>
        private unsafe static bool InsertChecksum(IUShortPointer pointer, int width, int height, byte[] checksum)
        {
            if (checksum == null)
            {
                return false;
            }

            int pixCount = width * height;
            int bitCount = 8;
            int csumBits = checksum.Length * bitCount;

            if (csumBits > pixCount)
            {
                return false;
            }

            ushort* pixels = pointer.Pointer;

            for (int count = 0, y = 0; y < height && count < csumBits; y++)
            {
                for (int x = 0; x < width && count < csumBits; count++, x++)
                {
                    byte val = checksum[count / bitCount];
                    ushort pix = (ushort)(pixels[y * width + x] & 0xfffe);
                    int bit = count % bitCount;
                    if ((val & (1 << bit)) != 0)
                    {
                        pix |= 1;
                    }
                    pixels[y * width + x] = pix;
                }
            }

            return true;
        }

        /// <summary>
        /// Table-driven CRC-16 with polynomial 0x1021 and start value 0xFFFF. It covers hgt rows of
        /// wid bytes each, where row y starts at offset + y*pitch. The lookup table is rebuilt on
        /// every call.
        /// </summary>
        private static unsafe ushort CRCRect(byte* message, int offset, int wid, int hgt, int pitch)
        {
            ushort[] CRCTABLE = new ushort[256];

            CRCTABLE[0] = 1;
            if (CRCTABLE[0] != 0)
            {
                // Each table entry is the CRC remainder of one byte value placed in the high byte
                // and shifted through 8 polynomial steps.
                for (int i = 0; i < 256; i++)
                {
                    ushort val = (ushort)(i << 8);
                    for (byte bits = 8; bits > 0; bits--)
                    {
                        if ((val & 0x8000) != 0)
                        {
                            val = (ushort)((val << 1) ^ 0x1021);
                        }
                        else
                        {
                            val <<= 1;
                        }
                    }
                    CRCTABLE[i] = val;
                }
            }

            unchecked
            {
                ushort checkSum = (ushort)0xffff;

                for (int y = 0; y < hgt; y++)
                {
                    int pos = offset + y * pitch;
                    for (int x = 0; x < wid; x++)
                    {
                        // The next message byte is combined with the high byte of the running CRC
                        // to pick the table entry, which keeps the calculation
                        // most-significant-bit first.
                        byte val = (byte)(message[pos++] ^ (checkSum >> 8));
                        checkSum = (ushort)(CRCTABLE[val] ^ (checkSum << 8));
                    }
                }

                checkSum = (ushort)(checkSum ^ 0);
                return checkSum;
            }
        }

        /// <summary>
        /// Checks that width × height two-byte samples fit between index and the end of the buffer.
        /// Negative sizes, or an index outside the buffer, fail.
        /// </summary>
        private static bool HasPixelData(int length, int index, int width, int height)
        {
            if (width < 0 || height < 0 || index < 0 || index > length)
            {
                return false;
            }
            // The product is taken in long, so a large header width and height cannot overflow
            // int. Example: 100×100 at index 2880 needs 20000 ≤ length - 2880.
            return (long)width * height * 2 <= (long)length - index;
        }

        /// <summary>
        /// Packs two chars into a short. c1 fills the high byte and c2 the low byte, and within
        /// each byte the bit order is reversed. Example: c1 = 0x01, c2 = 0x00 gives 0x8000, which
        /// is -32768.
        /// </summary>
        private static short GetShort(char c1, char c2)
        {
            short retVal = (short)0x0;
            int comparator = 1;

            for (int i = 0; i < 8; i++)
            {
                retVal <<= 1;
                if ((comparator & c1) == comparator) retVal |= 0x1;
                comparator = (short)(comparator << 1);
            }
            comparator = 1;

            for (int i = 0; i < 8; i++)
            {
                retVal <<= 1;
                if ((comparator & c2) == comparator) retVal |= 0x1;
                comparator <<= 1;
            }
            return retVal;
        }
    }
}
