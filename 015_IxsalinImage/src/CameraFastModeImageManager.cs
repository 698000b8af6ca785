/*
 * Buffers camera frames for display in fast mode and passes each frame's pixel data to an optional
 * stream writer. Update copies a frame into one of two ImageInfo buffers, alternating between
 * them, and turns it into a raw image straight away. The writer's drawing mode then decides
 * whether that image becomes the one to render. The renderer polls CreateImage, which returns that
 * image at most once per update, along with the frames-dropped count read from the frame's info
 * block. Both methods take the same lock, so a frame copy never runs at the same time as a read of
 * the shared state.
 */
namespace Ixsalin.Image
{
    using System.Diagnostics;

    using Ixsalin.Core;

    /// <summary>
    /// Handles the image drawing and streaming in fast mode
    /// </summary>
    public class CameraFastModeImageManager : BaseListener
    {
        /// <summary>
        /// Has the first image come in yet
        /// </summary>
        public bool FirstTime
        {
            get;
            set;
        }

        /// <summary>
        /// Is the camera imaging?
        /// </summary>
        public bool Imaging
        {
            get;
            set;
        }

        /// <summary>
        /// Which list of image pixels and image info will we update next?
        /// </summary>
        private bool updateOne;

        /// <summary>
        /// Has an update occured since the last render?
        /// </summary>
        private bool updated;

        /// <summary>
        /// Store the image pixels and info for image one
        /// </summary>
        private readonly ImageInfo one;

        /// <summary>
        /// Store the image pixels and info for image two
        /// </summary>
        private readonly ImageInfo two;

        /// <summary>
        /// Object used for marshalling from different threads
        /// </summary>
        private readonly object padlock;

        /// <summary>
        /// Store the latest image which we will render when asked (via CreateImage())
        /// </summary>
        private IRawImage latest;

        /// <summary>
        /// Last frames-dropped count copied out by ImageInfo.CreateRawImage; CreateImage passes it
        /// on to its caller.
        /// </summary>
        private FastImageInfo fii;

        /// <summary>
        /// Optional; when null no frames are streamed and Update behaves as in DrawAll mode.
        /// </summary>
        private IFastModeStreamWriter writer;

        /// <summary>
        /// Time since the last frame drawn in DrawEvery mode; restarted when such a frame is drawn
        /// and when streaming starts in that mode.
        /// </summary>
        private Stopwatch drawEverySW;

        /// <summary>
        /// Initializes a new instance of the CameraFastModeImageManager class
        /// </summary>
        public CameraFastModeImageManager(IFastModeStreamWriter writer = null)
        {
            this.one = new ImageInfo();
            this.two = new ImageInfo();
            this.updateOne = true;
            this.padlock = new object();
            this.updated = false;
            this.writer = writer;
            this.FirstTime = true;
            this.Imaging = false;
            this.drawEverySW = Stopwatch.StartNew();
            // Only a writer has a state to watch, so without one nothing restarts the stopwatch
            // except a drawn frame.
            if (writer != null)
            {
                base.AddListen(writer.State, OnUpdateDrawingMode);
            }
        }

        /// <summary>
        /// Runs on each change of the writer's state. Entering Streaming in DrawEvery mode restarts
        /// the timer, so the first drawn frame comes one full interval after streaming begins, not
        /// after time built up beforehand.
        /// </summary>
        private void OnUpdateDrawingMode()
        {
            if (this.writer.State.Value == FastModeTempFileWriterState.Streaming)
            {
                if (this.writer.DrawingMode.Value == FastModeDrawingMode.DrawEvery)
                {
                    drawEverySW = Stopwatch.StartNew();
                }
            }
        }

        /// <summary>
        /// Overload for frames without an info block: IntPtr.Zero makes ImageInfo.Set skip the
        /// frames-dropped byte, so the buffer keeps the count it last read.
        /// </summary>
        public void Update(int x, int y, int width, int height, int xBin, int yBin, System.IntPtr imageData, ImageType imageType, double xPixelMicrons, double yPixelMicrons, System.TimeSpan exposureTime, System.DateTime dateObs, int xBayerOffset, int yBayerOffset, ushort? gain, ushort? offset, ushort? filter, double? setTemp, double? ccdTemp)
        {
            Update(x, y, width, height, xBin, yBin, imageData, System.IntPtr.Zero, imageType, xPixelMicrons, yPixelMicrons, exposureTime, dateObs, xBayerOffset, yBayerOffset, gain, offset, filter, setTemp, ccdTemp);
        }

        /// <summary>
        /// Update the image manages with a new image
        /// </summary>
        public void Update(int x, int y, int width, int height, int xBin, int yBin, System.IntPtr imageData, System.IntPtr info, ImageType imageType, double xPixelMicrons, double yPixelMicrons, System.TimeSpan exposureTime, System.DateTime dateObs, int xBayerOffset, int yBayerOffset, ushort? gain, ushort? offset, ushort? filter, double? setTemp, double? ccdTemp)
        {
            // we marshall image updates so that 
            // we don't crash the software by accidentally
            // writing a new image while we read from it at
            // the same time.
            lock (this.padlock)
            {
                // updateOne flips only after a raw image was made, so consecutive frames land in
                // alternating buffers.
                var iinfo = this.updateOne ? this.one : this.two;

                iinfo.Set(x, y, width, height, xBin, yBin, imageData, info, imageType, xPixelMicrons, yPixelMicrons, exposureTime, dateObs, xBayerOffset, yBayerOffset, gain, offset, filter, setTemp, ccdTemp);

                // Set has just marked the buffer as holding an image, so this consumes that mark
                // and refreshes this.fii with the buffer's frames-dropped count.
                var createdRaw = iinfo.CreateRawImage(ref fii);

                if (createdRaw != null)
                {
                    this.updated = true;
                    this.updateOne = !this.updateOne;

                    // Every frame that reaches this point goes to the writer, whatever the drawing
                    // mode.
                    this.writer?.AddImage(imageData);

                    // A missing writer counts as DrawAll. Every branch assigns latest, and null
                    // there means this frame is not shown.
                    switch (this.writer?.DrawingMode.Value ?? FastModeDrawingMode.DrawAll)
                    {
                        case FastModeDrawingMode.None:
                            this.latest = null;
                            break;
                        case FastModeDrawingMode.DrawFirst:
                            // Only one frame is drawn: the first that arrives while Imaging is
                            // true and FirstTime is still set. Frames before Imaging turns on are
                            // dropped without clearing FirstTime; later frames give null until
                            // FirstTime is set back to true from outside.
                            if (this.FirstTime)
                            {
                                if (this.Imaging)
                                {
                                    this.FirstTime = false;
                                    this.latest = createdRaw;
                                }
                                else
                                {
                                    this.latest = null;
                                }
                            }
                            else
                            {
                                this.latest = null;
                            }
                            break;
                        case FastModeDrawingMode.DrawAll:
                            this.latest = createdRaw;
                            break;
                        case FastModeDrawingMode.DrawEvery:
                            // The interval is compared in seconds. Example: with an interval of
                            // 2.0 and 2500 ms elapsed, 2.5 >= 2.0, so this frame is drawn and the
                            // timer restarts; at 1500 ms, 1.5 < 2.0 and the frame is skipped.
                            if (drawEverySW.ElapsedMilliseconds / 1000.0 >= this.writer.DrawEvery.Value.Value)
                            {
                                this.latest = createdRaw;
                                drawEverySW.Restart();
                            }
                            else
                            {
                                this.latest = null;
                            }
                            break;
                        default:
                            this.latest = null;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// First checks the buffer that updateOne selects; if it still holds an image not yet
        /// turned into a raw image, that image becomes latest and the selection flips. It returns
        /// latest only if an Update ran since the previous call, clearing the flag so one update is
        /// reported once. Otherwise it returns null. The result can still be null when the drawing
        /// mode skipped the frame.
        /// </summary>
        public IRawImage CreateImage(ref FastImageInfo fii)
        {
            lock (this.padlock)
            {
                var newestImage = (this.updateOne ? this.one : this.two).CreateRawImage(ref this.fii);

                if (newestImage != null)
                {
                    // The ref parameter is a separate value from the this.fii field, so the count
                    // is copied across explicitly.
                    fii.FramesDropped = this.fii.FramesDropped;

                    this.updateOne = !this.updateOne;
                    this.latest = newestImage;
                }

                if (this.updated)
                {
                    this.updated = false;
                    // Copied again so the caller gets the count even when no buffered image was
                    // found above.
                    fii.FramesDropped = this.fii.FramesDropped;
                    return this.latest;
                }
                return null;
            }
        }

        /// <summary>
        /// Class containing information about the camera image
        /// </summary>
        private class ImageInfo
        {
            /// <summary>
            /// Image type
            /// </summary>
            private ImageType imageType;

            /// <summary>
            /// General image details
            /// </summary>
            private ImageDetails imageDetails;

            /// <summary>
            /// Pixel list
            /// </summary>
            private PixelList pixelList;

            /// <summary>
            /// Set makes this true and CreateRawImage makes it false, so each stored frame yields
            /// at most one raw image.
            /// </summary>
            private bool hasImage;

            /// <summary>
            /// Frames-dropped count from the last info block read by Set; unchanged when a frame
            /// arrives without one.
            /// </summary>
            private FastImageInfo fii;

            /// <summary>
            /// Initializes a new instance of ImageInfo
            /// </summary>
            public ImageInfo()
            {
                // Zeroed details so the buffer exists before the first frame; Set assigns each
                // detail property before a raw image is made from them.
                imageDetails = new ImageDetails(0, 0, 0, 0, 0, 0, 0, 0, System.TimeSpan.Zero, System.DateTime.Now, 0, 0, 0, 0, 0, 0, 0);
                pixelList = new PixelList();
                fii = new FastImageInfo();
            }

            /// <summary>
            /// Copies one frame: width * height 16-bit pixels from imageData into the pixel list,
            /// an optional frames-dropped byte from info, and the descriptive values. imageData
            /// must point to at least width * height ushort values.
            /// </summary>
            public void Set(int x, int y, int width, int height, int xBin, int yBin, System.IntPtr imageData, System.IntPtr info, ImageType imageType, double xPixelMicrons, double yPixelMicrons, System.TimeSpan exposureTime, System.DateTime dateObs, int xBayerOffset, int yBayerOffset, ushort? gain, ushort? offset, ushort? filter, double? setTemp, double? ccdTemp)
            {
                // set the image data
                pixelList.SetPixels(width, height);
                // 10 is used because the fortmat is N, then N added
                const int MaxElementCount = 10;
                // Room for the count byte plus up to MaxElementCount bytes, so the capped copy
                // below stays inside the array. A new array on each call means that bytes not read
                // are zero.
                var temp = new byte[MaxElementCount + 1];

                if (!info.Equals(System.IntPtr.Zero))
                {
                    using (var infoPointer = new SafeBytePointerIntPtr(info, 0))
                    {
                        MemoryHelper.Copy(infoPointer, temp, 0, 0, 1);

                        // The first byte gives how many bytes follow, and only the first of those
                        // is used, as the count (0 to 255). Example: a block starting 3, 7 gives
                        // readCount 3 and FramesDropped 7. A count of 0 copies nothing and
                        // FramesDropped becomes 0. A count of 20 is cut to 10.
                        var readCount = (int)temp[0];
                        if (readCount > MaxElementCount)
                        {
                            readCount = MaxElementCount; // just in case
                        }
                        MemoryHelper.Copy(infoPointer, temp, 1, 1, readCount);
                        fii.FramesDropped = temp[1];
                    }
                }

                using (var pointerIP = new SafeUShortPointerIntPtr(imageData, 0))
                {
                    using (var myP = this.pixelList.CreatePixelPointer())
                    {
                        MemoryHelper.Copy(pointerIP, myP, width * height);
                    }
                }

                // set others
                this.imageDetails.X = x;
                this.imageDetails.Y = y;
                this.imageDetails.Width = width;
                this.imageDetails.Height = height;
                this.imageDetails.XBin = xBin;
                this.imageDetails.YBin = yBin;
                this.imageDetails.XPixelMicrons = xPixelMicrons;
                this.imageDetails.YPixelMicrons = yPixelMicrons;
                this.imageDetails.ExposureTime = exposureTime;
                this.imageDetails.DateObs = dateObs;
                this.imageDetails.XBayerOffset = xBayerOffset;
                this.imageDetails.YBayerOffset = yBayerOffset;
                this.imageDetails.Gain = gain;
                this.imageDetails.Offset = offset;
                this.imageDetails.Filter = filter;
                this.imageDetails.SetTemp = setTemp;
                this.imageDetails.CCDTemp = ccdTemp;
                this.imageType = imageType;

                hasImage = true;
            }

            /// <summary>
            /// Create a IRawImage to be drawn 
            /// </summary>
            /// <returns>IRawImage created, may be null</returns>
            public IRawImage CreateRawImage(ref FastImageInfo fii)
            {
                // The count is copied out on every call, even when there is no new image, so
                // callers always see this buffer's latest figure.
                fii.FramesDropped = this.fii.FramesDropped;
                if (hasImage)
                {
                    hasImage = false;
                    return new RawImage(this.imageDetails, this.imageType, this.pixelList, BinningInfo.Standard, null);
                }
                return null;
            }
        }
    }
}
