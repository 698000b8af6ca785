/*
 * Defines image sources implementing gj, each reporting a StarKind through SourceKind. The file,
 * replay, demo and simulated sources report Standard, and the hot-pixel source reports HotPixel.
 * ImageSources creates one static instance of each of the four standard sources when the type is
 * initialised and hands out those shared instances, so every caller of SimulatedSource gets the
 * same object. HotPixelSource is not in that set; it is constructed directly, with an IBlockReader
 * that defaults to AlignmentDefaults.cvf.
 */
namespace App.Imaging
{
    using System.Runtime.CompilerServices;

    public class FileImageSource : gj
    {
        public FileImageSource()
        {
        }

        public StarKind SourceKind
        {
            get
            {
                return StarKind.Standard;
            }
        }
    }
    public class ReplayImageSource : gj
    {
        public ReplayImageSource()
        {
        }

        public StarKind SourceKind
        {
            get
            {
                return StarKind.Standard;
            }
        }
    }
    public class DemoImageSource : gj
    {
        public DemoImageSource()
        {
        }

        public StarKind SourceKind
        {
            get
            {
                return StarKind.Standard;
            }
        }
    }
    public class HotPixelSource : gj
    {
        private HotPixelFrame frame;
        private IBlockReader calculator;

        /// <summary>
        /// The parameterless constructor chains to the one taking a reader, so calculator is
        /// assigned in a single place.
        /// </summary>
        public HotPixelSource() : this(AlignmentDefaults.cvf)
        {
        }
        public HotPixelSource(IBlockReader calc)
        {
            this.calculator = calc;
        }

        public StarKind SourceKind
        {
            get
            {
                return StarKind.HotPixel;
            }
        }

        /// <summary>
        /// Pairs an image with its list of hot pixels; both are set once in the constructor and are
        /// read-only from outside.
        /// </summary>
        public class HotPixelFrame
        {
            private IImage image;
            private IItemList<IHotPixel> hotPixels;

            public HotPixelFrame(IImage image, IItemList<IHotPixel> hotPixels)
            {
                this.Image = image;
                this.HotPixels = hotPixels;
            }

            public IImage Image
            {
                get
                {
                    return this.image;
                }
                private set
                {
                    this.image = value;
                }
            }

            public IItemList<IHotPixel> HotPixels
            {
                get
                {
                    return this.hotPixels;
                }
                private set
                {
                    this.hotPixels = value;
                }
            }
        }
    }
    /// <summary>
    /// Also implements IPixelCorrector; this is the instance that DemoCamera passes into its
    /// CameraContext through ImageSources.
    /// </summary>
    public class SimulatedImageSource : gj, IPixelCorrector
    {
        public SimulatedImageSource()
        {
        }

        public StarKind SourceKind
        {
            get
            {
                return StarKind.Standard;
            }
        }
    }
    public static class ImageSources
    {
        private static FileImageSource fileSource = new FileImageSource();
        private static ReplayImageSource replaySource = new ReplayImageSource();
        private static DemoImageSource demoSource = new DemoImageSource();
        private static SimulatedImageSource simulatedSource = new SimulatedImageSource();

        public static gj FileSource
        {
            get
            {
                return fileSource;
            }
        }

        public static gj ReplaySource
        {
            get
            {
                return replaySource;
            }
        }

        public static gj DemoSource
        {
            get
            {
                return demoSource;
            }
        }

        public static gj SimulatedSource
        {
            get
            {
                return simulatedSource;
            }
        }
    }
}
