/*
 * Routes camera frames to one of three storage paths: a temporary binary file decoded afterwards,
 * direct file writing, or RAM. Each path has TIFF, FIT and SER writers. All nine writers are
 * created once and registered with AddChild. Three holders forward to the writer for the current
 * FileType and are re-pointed by SwitchFileType. Mode picks which holder Start, Stop and AddImage
 * use, so Mode must stay the same between Start and Stop. Start also points the public State,
 * progress and cancel objects at the chosen path, so observers keep one set of references across
 * runs.
 */
using System;
using Ixsalin.Core;
namespace Ixsalin.Image
{
    public class FastModeStreamWriter : BaseListener, IFastModeStreamWriter
    {
        int width;
        int height;
        BitmapCreator bmc;
        /// <summary>
        /// Backs the public State property and is re-pointed on every Start to the chosen holder's
        /// state.
        /// </summary>
        SmartHandlerHolder<FastModeTempFileWriterState> stateHolder;

        ProgressHolder streamProgressHolder;
        ProgressHolder decodeProgressHolder;
        SmartActionHolder cancelDecode;
        FastModeTempFileWriterHolder tempFileWriter;
        FastModeTempFITFileWriter tempFITFileWriter;
        FastModeTempTIFFFileWriter tempTiffFileWriter;
        FastModeTempSERFileWriter tempSERFileWriter;
        FastModeFileWriterHolder fileWriter;
        FastModeFITFileWriter fitFileWriter;
        FastModeTIFFFileWriter tiffFileWriter;
        FastModeSERFileWriter serFileWriter;
        FastModeRAMWriterHolder ramWriter;
        FastModeSERRAMWriter serRAMWriter;
        FastModeFITRAMWriter fitRAMWriter;
        FastModeTIFFRAMWriter tiffRAMWriter;

        public FastModeStreamWriter(ITimingHelper timing, string dataDir)
        {
            tempFileWriter = new FastModeTempFileWriterHolder();
            tempFITFileWriter = AddChild(new FastModeTempFITFileWriter(timing, dataDir));
            tempSERFileWriter = AddChild(new FastModeTempSERFileWriter(timing, dataDir));
            tempTiffFileWriter = AddChild(new FastModeTempTIFFFileWriter(timing, dataDir));

            fileWriter = new FastModeFileWriterHolder();
            fitFileWriter = AddChild(new FastModeFITFileWriter(timing));
            serFileWriter = AddChild(new FastModeSERFileWriter(timing));
            tiffFileWriter = AddChild(new FastModeTIFFFileWriter(timing));

            ramWriter = new FastModeRAMWriterHolder();
            serRAMWriter = AddChild(new FastModeSERRAMWriter(timing));
            fitRAMWriter = AddChild(new FastModeFITRAMWriter(timing));
            tiffRAMWriter = AddChild(new FastModeTIFFRAMWriter(timing));

            Mode = new SmartHandler<FastModeStreamWriterMode>(FastModeStreamWriterMode.WriteToBIN);
            FileType = new SmartHandler<FastModeStreamWriterFileType>(FastModeStreamWriterFileType.TIFF);
            // SwitchFileType is registered as a listener on FileType, so the three holders follow
            // every format change.
            AddListen(FileType, SwitchFileType, true);
            DrawingMode = new SmartHandler<FastModeDrawingMode>(FastModeDrawingMode.DrawAll);
            DrawEvery = SmartRangeDouble.CreateLinear(0.5, 4, 1, 0.5);
            // CalculteMaxFrames multiplies SizeLimit's value by 1024^3, treating it as a size in
            // gibibytes.
            SizeLimit = SmartRangeDouble.CreateLinear(0.1, 4, 2, 0.1);

            bmc = new BitmapCreator();
            stateHolder = new SmartHandlerHolder<FastModeTempFileWriterState>();
            streamProgressHolder = new ProgressHolder();
            decodeProgressHolder = new ProgressHolder();
            cancelDecode = new SmartActionHolder(null);
        }
        private void SwitchFileType()
        {

            // Each case pairs the temp-file, direct-file and RAM writers of the same format, so
            // switching Mode never mixes formats.
            switch (FileType.Value)
            {
                case FastModeStreamWriterFileType.TIFF:
                    tempFileWriter.Set(tempTiffFileWriter);
                    fileWriter.Set(tiffFileWriter);
                    ramWriter.Set(tiffRAMWriter);
                    break;
                case FastModeStreamWriterFileType.FIT:
                    tempFileWriter.Set(tempFITFileWriter);
                    fileWriter.Set(fitFileWriter);
                    ramWriter.Set(fitRAMWriter);
                    break;
                case FastModeStreamWriterFileType.SER:
                    tempFileWriter.Set(tempSERFileWriter);
                    fileWriter.Set(serFileWriter);
                    ramWriter.Set(serRAMWriter);
                    break;
                // Any other file type clears the temp-file and direct-file holders.
                default:
                    tempFileWriter.Clear();
                    fileWriter.Clear();
                    break;
            }
        }
        /// <summary>
        /// Turns the SizeLimit byte budget into a frame count for the current format, taking 2
        /// bytes per pixel. For example, a SizeLimit of 2 with 1,000,000 pixels gives a limit of
        /// 2,147,483,648 bytes. TIFF uses 2,000,000 bytes per frame, giving 1073 frames. FIT adds
        /// 98 bytes per frame (2,000,098 bytes), which still gives 1073. The result is truncated
        /// toward zero. An unknown type returns -1.
        /// </summary>
        int CalculteMaxFrames(int pixels)
        {
            double limit = SizeLimit.Value.Value * (1024 * 1024 * 1024);
            FastModeStreamWriterFileType fmt = FileType.Value;
            switch (fmt)
            {
                case FastModeStreamWriterFileType.TIFF:
                    int tiffsize = (pixels * 2);
                    return (int)(limit / tiffsize);
                case FastModeStreamWriterFileType.FIT:
                    int fitSize = (pixels * 2) + 98;
                    return (int)(limit / fitSize);
                // For SER, each frame takes pixels*2+8 bytes, and a single fixed 178 bytes must
                // also fit in what is left after the whole frames. If the remainder is too small,
                // one frame is dropped. For example, with 1,000,000 pixels and 2 GiB: frames are
                // 2,000,008 bytes, 1073 of them use 2,146,008,584 bytes, and the remaining
                // 1,475,064 bytes hold the 178, so the result is 1073.
                case FastModeStreamWriterFileType.SER:
                    int serSize = 178;
                    int serFrameSize = (pixels * 2) + 8;
                    double times = limit / serFrameSize;
                    if ((limit % serFrameSize) >= serSize)
                        return (int)times;
                    else
                        return (int)times - 1;
            }
            return -1;
        }

        /// <summary>
        /// The subframe size is read once here, so the pixel count and the frame limit passed to
        /// the writer stay fixed for the whole run.
        /// </summary>
        public void Start(ICamera2 camera, string filepath, string filename)
        {
            width = camera.Subframe.Width.Value.Value;
            height = camera.Subframe.Height.Value.Value;
            int nPixel = width * height;
            switch (Mode.Value)
            {
                case FastModeStreamWriterMode.WriteToBIN:
                    // The state, progress and cancel objects are re-pointed after the writer
                    // starts, so observers see this writer's values from here on.
                    tempFileWriter.StartStreaming(CalculteMaxFrames(nPixel), nPixel, camera, filepath, filename);
                    stateHolder.SetHandler(tempFileWriter.State);
                    streamProgressHolder.Set(tempFileWriter.StreamProgress);
                    decodeProgressHolder.Set(tempFileWriter.DecodeProgress);
                    cancelDecode.SetAction(tempFileWriter.CancelDecode);
                    break;
                // Only State and Progress are taken from the direct writer; decode progress and
                // the cancel action keep their previous targets.
                case FastModeStreamWriterMode.WriteDirectly:
                    fileWriter.StartStreaming(CalculteMaxFrames(nPixel), nPixel, camera, filepath, filename);
                    stateHolder.SetHandler(fileWriter.State);
                    streamProgressHolder.Set(fileWriter.Progress);
                    break;
                case FastModeStreamWriterMode.WriteToRAM:
                    ramWriter.StartStreaming(CalculteMaxFrames(nPixel), nPixel, camera, filepath, filename);
                    stateHolder.SetHandler(ramWriter.State);
                    streamProgressHolder.Set(ramWriter.StreamProgress);
                    decodeProgressHolder.Set(ramWriter.DecodeProgress);
                    cancelDecode.SetAction(ramWriter.CancelDecode);
                    break;
            }

        }
        public void Stop()
        {
            // Temp-file and RAM writers are stopped with decode set to true, so frames already
            // captured go on to conversion.
            switch (Mode.Value)
            {
                case FastModeStreamWriterMode.WriteToBIN:
                    tempFileWriter.StopStreaming(true);
                    break;
                case FastModeStreamWriterMode.WriteDirectly:
                    fileWriter.StopStreaming();
                    break;
                case FastModeStreamWriterMode.WriteToRAM:
                    ramWriter.StopStreaming(true);
                    break;
            }
        }
        public void AddImage(IntPtr pointer)
        {
            // The frame goes to the holder for the current Mode; a Mode matching no case drops it.
            switch (Mode.Value)
            {
                case FastModeStreamWriterMode.WriteToBIN:
                    tempFileWriter.AddImage(pointer);
                    break;
                case FastModeStreamWriterMode.WriteDirectly:
                    fileWriter.AddImage(pointer);
                    break;
                case FastModeStreamWriterMode.WriteToRAM:
                    ramWriter.AddImage(pointer);
                    break;
            }
        }

        #region IFastModeStreamWriter Members
        public ISmartHandler<FastModeTempFileWriterState> State
        {
            get { return stateHolder; }
        }
        public IProgress StreamProgress
        {
            get { return streamProgressHolder; }
        }
        public IProgress DecodeProgress
        {
            get { return decodeProgressHolder; }
        }
        public ISetableSmartHandler<FastModeStreamWriterMode> Mode { get; private set; }
        public ISetableSmartHandler<FastModeStreamWriterFileType> FileType { get; private set; }
        public ISetableSmartHandler<FastModeDrawingMode> DrawingMode { get; private set; }
        public ISmartRangeDouble DrawEvery { get; private set; }
        public ISmartAction CancelDecode
        {
            get { return cancelDecode; }
        }
        public ISmartRangeDouble SizeLimit { get; private set; }
        #endregion
    }
}
