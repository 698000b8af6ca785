/*
 * Gathers what the guide window shows: the guide imager's filter, camera, control settings and
 * histogram, plus a subframe view model and a histogram viewer view model. The histogram's axis
 * types follow the guide histogram settings. The pixel-value flag is read from the display window
 * view model and re-announced whenever it changes.
 */
using System.Linq.Expressions;
using Ixsalin.Core.VM;
using Ixsalin.Image;
using Ixsalin.Image.Control;
using Dusk.Core.Model;
using Ixsalin.Core;

namespace Dusk.Core.VM
{
    public class GuideVM : IxsalinWindowVMBase
    {
        private DisplayWindowVM displayWindowVM;

        public GuideVM(IImager guideImager,
            IImageHistogramViewerControl histCtrl,
            IHistogramSettings histSettings,
            SubframeVM subframeVM,
            DisplayWindowVM displayWindowVM) : base("Guide Window")
        {
            ImageFilter = guideImager.ImageFilter;
            SubframeVM = subframeVM;
            Camera = guideImager.Camera;
            ImageControlSettings = guideImager.ImageControlSettings;
            ImageHistogram = guideImager.ImageHistogram;
            this.displayWindowVM = displayWindowVM;
            // The guide histogram draws its axes as the guide histogram settings say.
            AddListen(histSettings.XAxisType, () => ImageHistogram.XAxisType.Value = histSettings.XAxisType.Value, true);
            AddListen(histSettings.YAxisType, () => ImageHistogram.YAxisType.Value = histSettings.YAxisType.Value, true);

            this.ImageHistogramViewerControl = histCtrl;
            // AddChild returns the viewer view model it is given, and that instance is kept for
            // binding.
            this.ImageHistogramViewerControlVM = AddChild<ImageHistogramViewerControlVM>(new ImageHistogramViewerControlVM(ImageHistogramViewerControl));

            AddFireChange(displayWindowVM.ShowPixelValue, () => ShowPixelValue);
        }

        public IImageHistogramViewerControl ImageHistogramViewerControl { get; private set; }

        public IImageHistogram ImageHistogram { get; private set; }

        public ImageHistogramViewerControlVM ImageHistogramViewerControlVM { get; private set; }

        public IImageControlSettings ImageControlSettings { get; private set; }

        /// <summary>
        /// ShowPixelValue has no storage of its own. It reads the display window's flag each time
        /// and relies on the constructor's fire-change link to tell the view when to read it again.
        /// </summary>
        public bool ShowPixelValue { get { return displayWindowVM.ShowPixelValue.Value; } }

        public IImageFilter ImageFilter { get; private set; }

        public SubframeVM SubframeVM { get; private set; }

        public ICamera2 Camera { get; private set; }
    }
}
