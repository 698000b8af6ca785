/*
 * Defines the camera app that the view model uses and how test images flow through it. Taking an
 * image copies exposure time and binning from the settings to the camera, starts the exposure and
 * clears canTakeImage. The finished raw image sets canTakeImage again and is rendered as mono or
 * debayered colour, depending on ShowInColour. Connection changes also drive canTakeImage, and
 * column repair is the active camera's own object.
 */
using System;

using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;


namespace SysaRex.Model
{
    public interface ISysaRexApp : ICameraApp
    {
        // declare
        ISmartAction TakeImage { get; }

        ICameraColumnRepair ColumnRepair { get; }

        ICoolerSettings CoolerSettings { get; }

        IImageControlSettings ImageControlSettings { get; }

        IZoomLevelControl ZoomLevelControl { get; }

        IColumnRepairAppSettings Settings { get; }
    }

    public class SysaRexApp : CameraAppWPF, ISysaRexApp
    {
        private ExposureParams exposureParams;
        private ImageControlSettings imageControlSettings;
        private ZoomLevelControl zoomLevel;
        private ColumnRepairAppSettings settings;
        private CoolerSettings coolerSettings;
        private SmartAction takeImage;
        private SmartHandler<bool> canTakeImage;

        private IImageDetails imageDetails;
        private PixelList pixels;
        private Debayer3 debayer;
        private PixelList p1;
        private PixelList p2;
        private PixelList p3;

        public SysaRexApp(ITimingHelper timing)
            : base("SysaRex", timing)
        {
            imageControlSettings = new ImageControlSettings();
            zoomLevel = new ZoomLevelControl();
            settings = new ColumnRepairAppSettings(ActiveCamera, imageFilter.Filters, zoomLevel);
            coolerSettings = new CoolerSettings(ActiveCamera.CoolingControl);
            canTakeImage = new SmartHandler<bool>(false);
            takeImage = new SmartAction(OnTakeImage, canTakeImage);
            debayer = new Debayer3();
            p1 = new PixelList();
            p2 = new PixelList();
            p3 = new PixelList();

            AddListen(ActiveCamera.Connection.IsConnected, OnCameraConnectedChanged, true);
            AddListen(settings.ShowInColour, OnColourChange, false);
        }

        private void OnCameraConnectedChanged()
        {
            if (ActiveCamera.Connection.IsConnected.Value)
            {
                canTakeImage.Value = true;
            }
            else
            {
                canTakeImage.Value = false;
            }
        }

        private void OnTakeImage()
        {
            // Exposure seconds are turned into a TimeSpan, so 0.5 becomes 500 ms, before binning
            // is set and the exposure is started.
            ActiveCamera.ExposureTime.Value.Value = TimeSpan.FromSeconds(settings.ExposureSecs.Value.Value);
            ActiveCamera.SetBinning(settings.Binning.Value.Value);
            ActiveCamera.StartExposure();

            // Cleared once the exposure is started, and OnImageGenerated sets it back when the
            // image arrives.
            canTakeImage.Value = false;
        }

        protected override void OnImageGenerated(IRawImage image)
        {
            canTakeImage.Value = true;
            imageDetails = image.Details;
            pixels = (PixelList)image.Pixels;

            // Colour passes the debayer field and p1, p2 and p3 to CreateImage, while mono uses
            // none of them.
            if (settings.ShowInColour.Value)
            {
                UpdateImageFilter(image.CreateImage(null, debayer, p1, p2, p3));
            }
            else
            {
                UpdateImageFilter(image.CreateMonoImage(null));
            }
        }

        /// <summary>
        /// Redraws the last kept image in the new mode without a new exposure, and does nothing
        /// until imageDetails is set.
        /// </summary>
        private void OnColourChange()
        {
            if (imageDetails == null)
            {
                return;
            }

            if (settings.ShowInColour.Value)
            {
                UpdateImageFilter(new ColourImage(imageDetails, pixels.Clone(), Debayer.Standard));
            }
            else
            {
                UpdateImageFilter(new MonoImage(imageDetails, pixels.ClonePixels(), null));
            }
        }

        public ISmartAction TakeImage
        {
            get { return takeImage; }
        }

        public ICameraColumnRepair ColumnRepair
        {
            get { return ActiveCamera.ColumnRepair; }
        }

        public ICoolerSettings CoolerSettings
        {
            get { return coolerSettings; }
        }

        public IImageControlSettings ImageControlSettings
        {
            get { return imageControlSettings; }
        }

        public IColumnRepairAppSettings Settings
        {
            get { return settings; }
        }

        public IZoomLevelControl ZoomLevelControl
        {
            get { return zoomLevel; }
        }

    }
}
