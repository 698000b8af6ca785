/*
 * Simulates a focusing camera using a folder of FITS images, each tagged with the focuser step it
 * was taken at. The constructor loads the images in file-name order, moves the focuser to the
 * middle entry and registers a repeating Cycle. Starting an exposure through the StartStopImage
 * toggle records start and end times. Cycle polls the clock and, once the end time has passed,
 * picks the image whose step is nearest the focuser's current position, crops it from the subframe
 * origin and raises it through FireImageGenerated. Most optional camera features are reported as
 * empty objects, null or unsupported.
 */
using Ixsalin.Core;
using System;
using System.Linq;
using System.IO;
namespace Ixsalin.Image
{    
    public class FocusCameraMock : Camera2Base, IFocusCamera
    {
        /// <summary>
        /// Set by OnStartImage and cleared by OnStopImage or when Cycle delivers an image. Cycle
        /// does nothing while it is false, so each start yields at most one image.
        /// </summary>
        private bool isTakingImage;
        /// <summary>
        /// Images paired with their step numbers, added in file-name order. GetClosestImage walks
        /// this list expecting the steps to rise with the index.
        /// </summary>
        private SimpleArray<ImageInfo> infos;
        /// <summary>
        /// Its Position is read when an exposure ends to choose which stored image is returned.
        /// </summary>
        private IFocuser focuser;

        public FocusCameraMock(ITimingHelper timing, IFocuser focuser, String imageDir) : base(timing)
        {
            this.focuser = focuser;
            // The toggle routes start and stop requests to OnStartImage and OnStopImage.
            this.StartStopImage = new SmartToggle(OnStartImage, "Start", OnStopImage, "Stop");
            this.CameraSpeed = new SmartHandler<Ixsalin.Image.CameraSpeed>(Ixsalin.Image.CameraSpeed.Normal);
             
            this.infos = new SimpleArray<ImageInfo>();
            //load images from folder.
            IFITSReader reader = new FITSReader(HotPixelRemoversMono.None, Debayer.Empty);
            // Paths are sorted as strings, so the file names must sort in step order for
            // GetClosestImage's scan to work.
            foreach(String file in Directory.GetFiles(imageDir).OrderBy(f => f))
            {
                // The comparison is exact, so an upper-case ".FIT" extension is skipped.
                if(Path.GetExtension(file) != ".fit")
                {
                    continue;
                }
                IImage image = reader.ReadImage(file);
                // Split() with no arguments splits on whitespace. A file named "focus 250.fit"
                // gives the parts "focus" and "250", and so step 250. A file without a numeric
                // second part is read but not kept.
                String[] nameParts = Path.GetFileNameWithoutExtension(file).Split();
                int step;
                if(nameParts.Length > 1 && int.TryParse(
                    nameParts[1],
                    out step))
                {
                    this.infos.Add(new ImageInfo(image, step), true);
                }
            }

            // infos.Count >> 1 is the middle index: 5 images give index 2, and 4 images also give
            // index 2.
            this.focuser.GoToPosition(infos[infos.Count >> 1].Step);

            // Cycle runs repeatedly from here on. The device is marked connected only after the
            // images are loaded.
            this.AddRepeat(Cycle, "GuideCameraCycle");
            deviceConnection.SetConnected();
        }

        private void Cycle()
        {
            if (this.isTakingImage)
            {
                // The image is produced on the first Cycle after the end time, not at the exact
                // end time.
                if(this.Timing.GetTime() > this.exposureEndTime.Value)
                {
                    this.isTakingImage = false;
                    //get closest image
                    IImage receivedImage = GetClosestImage(focuser.Position.Value);
                    IStats stats = receivedImage.GetUniStats();
                    ushort[] pixelList = receivedImage.GetMainPixelList().RawArray;
                    Int32 imageSize = receivedImage.NmrPixel();
                    Int32 w = receivedImage.Width();
                    Int32 h = receivedImage.Height();

                    Int32 width = w;
                    Int32 height = h;

                    //full area
                    Int32 x1 = this.Subframe.X.Value.Value;
                    Int32 y1 = this.Subframe.Y.Value.Value;
                    // The output runs from the subframe origin to the bottom-right corner of the
                    // source image. For a 100x80 image with X=10 and Y=20, this gives width 90 and
                    // height 60.
                    width = w - x1;
                    height = h - y1;
                    Int32 x2 = x1 + width;
                    Int32 y2 = y1 + height;

                    //copy to simpler long array
                    ushort[] longPixels = new ushort[width * height];
                    ushort min = stats.Mean.ClosestUShort();

                    // lngIndex walks the output row by row. refPixelIndex is the start of source
                    // row y (100 * 20 = 2000 for the example above) and advances by one source
                    // width per row.
                    Int32 lngIndex = 0;
                    Int32 refPixelIndex = w * y1;
                    for (Int32 y = y1; y < y2; y ++)
                    {
                        for(Int32 x = x1; x < x2; x ++)
                        {
                            longPixels[lngIndex++] = pixelList[refPixelIndex + x];
                        }
                        refPixelIndex += w;
                    }

                    // The new details copy the source's and override position and size; binning is
                    // reported as 1x1.
                    IRawImage image = new RawImage(
                        new ImageDetails(receivedImage.Details)
                        {
                            X = x1,
                            Y = y1,
                            Width = width,
                            Height = height,
                        },
                        receivedImage.Type,
                        new PixelList(longPixels, width, height),
                        new BinningInfo(Ixsalin.Image.BinningMode.Normal, 1, 1),
                        null);
                    // Listeners receive the cropped copy, not the stored image.
                    this.FireImageGenerated(image);
                }
            }
        }

        /// <summary>
        /// Finds the stored image whose step is nearest the given one, using a linear scan that
        /// keeps the last entry below it. With steps 100, 200 and 300 and a requested step of 240,
        /// the scan stops at 300 and compares 300-240=60 with 240-200=40, so it returns the 200
        /// image. Equal distances also return the lower entry, and an exact match returns that
        /// entry. A step below the first entry returns the first, a step above all entries returns
        /// the last, and an empty list returns null.
        /// </summary>
        private IImage GetClosestImage(Int32 step)
        {
            Int32 length = infos.Count;
            if (length == 0)
            {
                return null;
            }
            ImageInfo lastInfo = infos[0];
            if (length == 1)
            {
                return lastInfo.Image;
            }
            if (infos[0].Step > step)
            {
                return lastInfo.Image;
            }
            for (Int32 i = 1; i < length; i++)
            {
                ImageInfo nextInfo = infos[i];
                if (nextInfo.Step < step)
                {
                    lastInfo = nextInfo;
                }
                else
                {
                    if ((nextInfo.Step - step) < (step - lastInfo.Step))
                    {
                        return nextInfo.Image;
                    }
                    else
                    {
                        return lastInfo.Image;
                    }
                }
            }
            //return the image... to be returned as the last one
            return lastInfo.Image;
        }

        /// <summary>
        /// ExposureTime must be in the same units as Timing.GetTime, because Cycle compares the
        /// two. Calling this again restarts the exposure from the current time.
        /// </summary>
        private void OnStartImage()
        {

            this.isTakingImage = true;
            var current = Timing.GetTime();
            exposureStartTime.Value = current;
            exposureEndTime.Value = current + this.ExposureTime.Value.Value;
        }

        /// <summary>
        /// Only clears the flag, so a pending exposure is abandoned and Cycle emits nothing for it.
        /// </summary>
        private void OnStopImage()
        {
            this.isTakingImage = false;
        }

        /// <summary>
        /// Immutable pair of a loaded image and the step parsed from its file name.
        /// </summary>
        private class ImageInfo
        {
            public ImageInfo(IImage image, Int32 step)
            {
                this.Image = image;
                this.Step = step;
            }

            public IImage Image
            {
                get;
                private set;
            }
            public Int32 Step
            {
                get;
                private set;
            }
        }


        private enum NSBacklash
        {
            None, N, S
        }

        private enum WEBacklash
        {
            None, W, E
        }

        /// <summary>
        /// Disconnecting is not supported and always throws.
        /// </summary>
        public void Disconnect()
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Quick images are not supported and always throw.
        /// </summary>
        public IRawImage TakeQuickImage(TimeSpan time)
        {
            throw new NotSupportedException();
        }
        public ISmartToggle StartStopImage
        {
            get;
            private set;
        }

        public ISmartHandler<bool> HasFastMode
        {
            get { return SmartHandler.AlwaysFalse; }

        }



        /// <summary>
        /// Fixed to Normal in the constructor. Callers may still set it, but nothing in this class
        /// reads it.
        /// </summary>
        public ISetableSmartHandler<Ixsalin.Image.CameraSpeed> CameraSpeed
        {
            get;
            private set;
             
        }



        public IAmpControl Amplifier
        {
            get { return AmpControlEmpty.Empty; }
        }

        /// <summary>
        /// Unlike Amplifier and the members that return Empty objects, this and several later
        /// members return null, so callers must check before use.
        /// </summary>
        public ICameraGain CameraGain
        {
            get { return null; }
        }

        public ICameraSpecificOptions CameraSpecificOptions
        {
            get { return null; }
        }

        public ICameraColumnRepair ColumnRepair
        {
            get { return Ixsalin.Image.CameraColumnRepair.Empty; }
        }

        public ICoolingControl CoolingControl
        {
            get { return Ixsalin.Image.CoolingControlEmpty.Empty; }
        }

        public IEEPDevice EEPDevice
        {
            get { return EEPDeviceEmpty.Empty; }
        }

        public IFilterWheel FilterWheel
        {
            get { return FilterWheelEmpty.Empty; }
        }

        public IFirmwareUploader FirmwareUploader
        {
            get { return FirmwareUploaderEmpty.Empty; }
        }


        public IGuiderControl GuiderControl
        {
            get { return null; }
        }

        public IPreviewModeControl PreviewModeControl
        {
            get { return null; }
        }

        public IExternalTriggerControl ExternalTriggerControl
        {
            get { return null; }
        }

        public IOverlappedExposureControl OverlappedExposureControl
        {
            get { return OverlappedExposureControlEmpty.App; }
        }

        public IPrechargeMonitor PrechargeMonitor
        {
            get { return PrechargeMonitorEmpty.Empty; }
        }

        public ICameraShutterControl ShutterControl
        {
            get { return null; }
        }
        
        public IVoltageMonitor VoltageMonitor
        {
            get { return VoltageMonitorEmpty.Empty; }
        }

        public IWindowHeater WindowHeater
        {
            get { return null; }
        }

        public ISmartHandler<bool> HasGuiderControl
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        /// <summary>
        /// Even reading this property throws.
        /// </summary>
        public IDarkModeControl DarkModeControl
        {
            get { throw new NotSupportedException(); }
        }
    }
}
