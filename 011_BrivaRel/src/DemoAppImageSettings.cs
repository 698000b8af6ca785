/*
 * Holds the histogram axis choices and a Full Frame action that resets the image stretch levels.
 * The axis handlers come from the histogram, values are then read from a settings file, and the
 * file is written back on shutdown.
 */
using System.IO;
using Ixsalin.Core;
using Ixsalin.Image;

namespace BrivaRel
{
    public class DemoAppImageSettings : BaseListener
    {
        private IPixelStretcher pixelStretcher;
        private string saveFile;
        public DemoAppImageSettings(string dataDir, IImageFiltersEditor imageFilters, IImageHistogram imageHist)
        {
            this.saveFile = Path.Combine(dataDir, "Settings", "DemoAppImageSettings.txt");
            // The histogram's own handlers are taken before the XML read, so the read in the
            // constructor sees the same handler objects the histogram uses.
            XAxisType = imageHist.XAxisType;
            YAxisType = imageHist.YAxisType;
            this.pixelStretcher = imageFilters.PixelStretcher;
            FullFrame = new SmartAction(OnFullFrame);
            XMLHelper.ReadFromXML<DemoAppImageSettings>(saveFile, this);
        }

        protected override void DoShutdown()
        {
            Save();
        }

        private void Save()
        {
            XMLHelper.SaveToXML<DemoAppImageSettings>(saveFile, this);
        }

        private void OnFullFrame()
        {
            // Auto range is switched off first, then black, white and gray are set to the
            // PixelStretcher defaults, each cast to int.
            pixelStretcher.AutoRange.Value = false;
            pixelStretcher.Black.Value.Value = (int)PixelStretcher.BlackLevelDefault;
            pixelStretcher.White.Value.Value = (int)PixelStretcher.WhiteLevelDefault;
            pixelStretcher.Gray.Value.Value = (int)PixelStretcher.GrayLevelDefault;
        }

        public ISetableSmartHandler<HistogramAxisType> XAxisType { get; private set; }
        public ISetableSmartHandler<HistogramAxisType> YAxisType { get; private set; }
        public ISmartAction FullFrame { get; private set; }

    }
}
