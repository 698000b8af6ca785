using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Replays FITS files from a chosen directory as demo camera frames. Setting ReplayDir.Path
    /// lists the directory's .fit files, loads the first two and rebuilds the File range. Changing
    /// File loads the selected frame into Image and the following frame into NextImage, and raises
    /// GoneBackwards when the frame number drops. The navigation actions only move File's value,
    /// and ColourMode and IsBinning choose how each file is read.
    /// </summary>
    public class DemoCamReplayControl : BaseListener, IDemoCamReplayControl
    {
        ITimingHelper timing;
        SmartRangeIntHolder file;
        FITSReader fitsReader;
        IPixelListEditor pixelList;
        /// <summary>
        /// True while OnPathUpdated rebuilds the range, so that OnFileUpdated records the frame but
        /// loads nothing.
        /// </summary>
        bool isUpdating;
        SmartHandler<IRawImage> image;
        SmartHandler<IRawImage> nextImage;
        string[] files;
        /// <summary>
        /// Frame number seen by the previous OnFileUpdated call, used to detect backward steps. It
        /// starts at 0.
        /// </summary>
        int lastFrame;

        public DemoCamReplayControl(ITimingHelper timing, IIxsalinMemoryMappedFileFactory mmfFactory)
        {
            this.timing = timing;
            this.file = new SmartRangeIntHolder();
            this.image = new SmartHandler<IRawImage>();
            this.nextImage = new SmartHandler<IRawImage>();
            this.ReplayDir = new IxsalinDirectory();
            this.fitsReader = new FITSReader(HotPixelRemoversMono.WalkingGrid, new Debayer(null));
            this.isUpdating = false;
            // Pixels are kept in memory unless a memory-mapped file factory is supplied.
            if (mmfFactory == null)
                this.pixelList = new PixelList();
            else
                this.pixelList = new MemoryMappedPixelList(mmfFactory, "DemoCamReplayControl");

            // The navigation actions only change file's value; the listener on that value does all
            // the loading.
            GoBack10 = new SmartAction(
                () => { file.Value.Value -= 10; },
                null
                );

            GoForward10 = new SmartAction(
                () => {
                    file.Value.Value += 10;
                },
            null
                );


            GoToStart = new SmartAction(
                () =>
                {
                    file.Value.Value = file.Min.Value;
                },
                null
                );

            GoToEnd = new SmartAction(
                () =>
                {
                    file.Value.Value = file.Max.Value;
                },
                null
                );

            StartStopImage = new SmartToggle(OnStartImage, "Start", OnStopImage, "Stop");
            ColourMode = new SmartHandler<CameraColourMode>(CameraColourMode.CameraDefault);
            IsBinning = new SmartHandler<bool>(false);

            AddListen(file.Value, OnFileUpdated, false);
            AddListen(ReplayDir.Path, OnPathUpdated, false);
        }

        private void OnPathUpdated()
        {
            // Frame numbers map to positions in this array: frame n is files[n - 1].
            files = IxsalinDirectoryHelper.GetFilesByName(ReplayDir.Path.Value, "*.fit");
            image.Value = null;
            
            isUpdating = true;
            int count = files.Length;
            // With 0 files, the images and the range are cleared. With 1 file, it is both the
            // current and the next image. With, say, 5 files, files[0] and files[1] are loaded and
            // CreateLinear is given 1 and 5.
            switch (count)
            {
                case 0:
                    nextImage.Value = null;
                    image.Value = null;
                    file.SetFrom(null);
                    break;
                case 1:
                    image.Value = LoadImage(files[0]);
                    nextImage.Value = image.Value;
                    file.SetFrom(SmartRangeInt.CreateLinear(1, 1, 1, 1));
                    break;
                default:
                    nextImage.Value = LoadImage(files[1]);
                    image.Value = LoadImage(files[0]);
                    file.SetFrom(SmartRangeInt.CreateLinear(1, count, 1, 1));
                    break;
            }
            isUpdating = false;
        }

        private void OnFileUpdated()
        {
            int previousFrame = lastFrame;
            // lastFrame is updated before the isUpdating check, so a range rebuild still resets
            // the baseline for the next backward check.
            lastFrame = file.Value.Value;
            if (isUpdating)
                return;


            int frame = file.Value.Value;
            if (frame < previousFrame)
                Tools.FireHandler(GoneBackwards, this);
            // The last frame has no following file, so NextImage and Image share one load. With 5
            // files, frame 5 loads files[4] into both, while frame 3 loads files[3] as next and
            // files[2] as current.
            if (frame == file.Max.Value)
            {
                nextImage.Value = LoadImage(files[frame - 1]);
                image.Value = nextImage.Value;
            }
            else
            {
                nextImage.Value = LoadImage(files[frame]);
                image.Value = LoadImage(files[frame - 1]);
            }
        }


        private void OnStartImage()
        {
           
        }

        private void OnStopImage()
        {

        }

        private IRawImage LoadImage(string file)
        {
            // Colour is used only when ColourMode is Colour and binning is off; binning always
            // forces mono.
            ImageType imageType = ColourMode.Value == CameraColourMode.Colour ?
                ImageType.Colour : ImageType.Mono;
            if (IsBinning.Value)
                imageType = ImageType.Mono;

            // The reader is shared, so its default type is reset before every read to follow the
            // current settings.
            fitsReader.DefaultType = imageType;

            IxsalinMemoryMappedFileReader mmfr = new IxsalinMemoryMappedFileReader(file);
            try
            {
                return fitsReader.ReadRawImage(mmfr, pixelList, -1, 0, 0);
            }
            finally
            {
                mmfr.Shutdown();
            }
        }

        public event System.EventHandler GoneBackwards;
        public IIxsalinDirectory ReplayDir { get; private set; }
        public ISmartRangeInt File { get { return file; } }
        public ISmartAction GoBack10 { get; private set; }
        public ISmartAction GoForward10 { get; private set; }
        public ISmartAction GoToStart { get; private set; }
        public ISmartAction GoToEnd { get; private set; }
        public ISmartHandler<IRawImage> Image { get { return image; } }
        public ISmartHandler<IRawImage> NextImage { get { return nextImage; } }
        public ISmartToggle StartStopImage { get; private set; }
        public ISetableSmartHandler<CameraColourMode> ColourMode { get; private set; }
        public ISetableSmartHandler<bool> IsBinning { get; private set; }
    }
}
