using System;
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image.Mock
{
    /// <summary>
    /// A guide camera without hardware: its images show a star field (the settings' image file,
    /// or a field of its own) that drifts across the sensor at the set speed and angle while
    /// drifting is on, and that the guide pulses move back, after the set backlash.
    /// </summary>
    public class GuideCameraMock : Camera2Base, IGuideCameraMock
    {
        private const int Width = 640;
        private const int Height = 480;
        private const ushort Background = 1000;

        private readonly MockSettings settings;
        private readonly MockGuiderControl guiderControl;
        private bool isTakingImage;
        private bool isDrifting;
        private double driftX;
        private double driftY;
        private DateTime lastCycle;
        private IImage fileImage;
        private string fileImageName;

        public GuideCameraMock(ITimingHelper timing, string imageFile)
            : base(timing)
        {
            this.settings = new MockSettings(imageFile);
            this.guiderControl = new MockGuiderControl(this);
            this.StartStopImage = new SmartToggle(OnStartImage, "Start", OnStopImage, "Stop");
            this.StartStopDrifting = new SmartToggle(() => this.isDrifting = true, "Start Drifting", () => this.isDrifting = false, "Stop Drifting");
            this.ResetDrift = new SmartAction(() => { this.driftX = 0; this.driftY = 0; });
            this.CameraSpeed = new SmartHandler<Ixsalin.Image.CameraSpeed>(Ixsalin.Image.CameraSpeed.Normal);

            this.name.Value = "MockGuideCamera";
            this.nPixelsX.Value = Width;
            this.nPixelsY.Value = Height;
            this.lastCycle = timing.GetTime();

            this.AddRepeat(Cycle, "GuideCameraCycle");
        }

        public void Connect()
        {
            this.deviceConnection.SetConnected();
            this.status.Value = CameraStatus.Standby;
        }

        public void Disconnect()
        {
            this.isTakingImage = false;
            this.status.Value = CameraStatus.NotConnected;
        }

        private void Cycle()
        {
            var now = this.Timing.GetTime();
            if (this.isDrifting)
            {
                double seconds = (now - this.lastCycle).TotalSeconds;
                double angle = this.settings.Angle.Value.Value * Math.PI / 180.0;
                double distance = this.settings.PixelsPerSecond.Value.Value * seconds;
                this.driftX += distance * Math.Cos(angle);
                this.driftY += distance * Math.Sin(angle);
            }
            this.lastCycle = now;

            if (!this.isTakingImage || now < this.exposureEndTime.Value)
            {
                return;
            }

            this.FireImageGenerated(CreateImage(now));

            if (this.exposureMode.Value == CameraExposureMode.LiveStream)
            {
                OnStartImage();
            }
            else
            {
                this.isTakingImage = false;
                this.status.Value = CameraStatus.Standby;
            }
        }

        /// <summary>
        /// Moves the star field by a guide pulse: each axis first takes up its backlash when the
        /// direction turns.
        /// </summary>
        private void Pulse(GuideDirection direction, int ms)
        {
            int backlash = direction == GuideDirection.North || direction == GuideDirection.South
                ? this.settings.NSBacklashMS.Value.Value
                : this.settings.WEBacklashMS.Value.Value;
            int effective = this.guiderControl.TakeUpBacklash(direction, ms, backlash);
            double distance = this.settings.PulsePixelsPerSecond.Value.Value * effective / 1000.0;
            switch (direction)
            {
                case GuideDirection.North: this.driftY -= distance; break;
                case GuideDirection.South: this.driftY += distance; break;
                case GuideDirection.East: this.driftX -= distance; break;
                case GuideDirection.West: this.driftX += distance; break;
            }
        }

        private IRawImage CreateImage(DateTime now)
        {
            var pixels = new ushort[Width * Height];
            var source = GetFileImage();
            if (source != null)
            {
                CopyShifted(source, pixels);
            }
            else
            {
                DrawStarField(pixels);
            }

            var details = new ImageDetails(0, 0, Width, Height, 1, 1, 5.0, 5.0,
                this.exposureTime.Value.Value, now, 0, 0, null, null, null, null, null);
            return new RawImage(details, ImageType.Mono, pixels, new BinningInfo(Ixsalin.Image.BinningMode.Normal, 1, 1));
        }

        private IImage GetFileImage()
        {
            string file = this.settings.ImageFile.Value;
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return null;
            }
            if (file != this.fileImageName)
            {
                this.fileImageName = file;
                this.fileImage = new FITSReader(HotPixelRemoversMono.None, Debayer.Empty).ReadImage(file);
            }
            return this.fileImage;
        }

        private void CopyShifted(IImage source, ushort[] pixels)
        {
            ushort[] sourcePixels = source.GetMainPixelList().RawArray;
            int w = source.Width();
            int h = source.Height();
            int dx = (int)Math.Round(this.driftX);
            int dy = (int)Math.Round(this.driftY);
            for (int y = 0; y < Height; y++)
            {
                int sy = y - dy;
                for (int x = 0; x < Width; x++)
                {
                    int sx = x - dx;
                    pixels[y * Width + x] = sx >= 0 && sy >= 0 && sx < w && sy < h ? sourcePixels[sy * w + sx] : Background;
                }
            }
        }

        private void DrawStarField(ushort[] pixels)
        {
            double[,] stars = { { 160, 120, 20000 }, { 420, 200, 12000 }, { 300, 360, 8000 }, { 520, 90, 5000 } };
            const double sigma = 1.5;
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Background;
            }
            for (int s = 0; s < stars.GetLength(0); s++)
            {
                double cx = stars[s, 0] + this.driftX;
                double cy = stars[s, 1] + this.driftY;
                for (int y = (int)cy - 8; y <= (int)cy + 8; y++)
                {
                    for (int x = (int)cx - 8; x <= (int)cx + 8; x++)
                    {
                        if (x < 0 || y < 0 || x >= Width || y >= Height)
                        {
                            continue;
                        }
                        double r2 = (x - cx) * (x - cx) + (y - cy) * (y - cy);
                        int value = pixels[y * Width + x] + (int)(stars[s, 2] * Math.Exp(-r2 / (2 * sigma * sigma)));
                        pixels[y * Width + x] = (ushort)Math.Min(ushort.MaxValue, value);
                    }
                }
            }
        }

        private void OnStartImage()
        {
            this.isTakingImage = true;
            this.status.Value = CameraStatus.TakingImage;
            var current = this.Timing.GetTime();
            this.exposureStartTime.Value = current;
            this.exposureEndTime.Value = current + this.ExposureTime.Value.Value;
        }

        private void OnStopImage()
        {
            this.isTakingImage = false;
            this.status.Value = CameraStatus.Standby;
        }

        public IRawImage TakeQuickImage(TimeSpan time)
        {
            return CreateImage(this.Timing.GetTime());
        }

        public ISmartToggle StartStopImage { get; private set; }

        public ISmartToggle StartStopDrifting { get; private set; }

        public ISmartAction ResetDrift { get; private set; }

        public IGuideCameraMockSettings Settings { get { return this.settings; } }

        public ISmartHandler<bool> HasFastMode { get { return SmartHandler.AlwaysFalse; } }

        public ISetableSmartHandler<Ixsalin.Image.CameraSpeed> CameraSpeed { get; private set; }

        public IAmpControl Amplifier { get { return AmpControlEmpty.Empty; } }

        public ICameraGain CameraGain { get { return null; } }

        public ICameraSpecificOptions CameraSpecificOptions { get { return CameraSpecificOptionsEmpty.Empty; } }

        public ICameraColumnRepair ColumnRepair { get { return Ixsalin.Image.CameraColumnRepair.Empty; } }

        public ICoolingControl CoolingControl { get { return Ixsalin.Image.CoolingControlEmpty.Empty; } }

        public IDarkModeControl DarkModeControl { get { return null; } }

        public IEEPDevice EEPDevice { get { return EEPDeviceEmpty.Empty; } }

        public IFilterWheel FilterWheel { get { return FilterWheelEmpty.Empty; } }

        public IFirmwareUploader FirmwareUploader { get { return FirmwareUploaderEmpty.Empty; } }

        public IGuiderControl GuiderControl { get { return this.guiderControl; } }

        public IOverlappedExposureControl OverlappedExposureControl { get { return OverlappedExposureControlEmpty.App; } }

        public IPreviewModeControl PreviewModeControl { get { return null; } }

        public IPrechargeMonitor PrechargeMonitor { get { return PrechargeMonitorEmpty.Empty; } }

        public ICameraShutterControl ShutterControl { get { return null; } }

        public IVoltageMonitor VoltageMonitor { get { return VoltageMonitorEmpty.Empty; } }

        public IWindowHeater WindowHeater { get { return Ixsalin.Image.WindowHeater.Empty; } }

        public IExternalTriggerControl ExternalTriggerControl { get { return null; } }

        private class MockSettings : IGuideCameraMockSettings
        {
            public MockSettings(string imageFile)
            {
                PixelsPerSecond = SmartRangeDouble.CreateLinear(0, 10, 0.5, 0.1);
                Angle = SmartRangeInt.CreateLinear(0, 359, 0, 1);
                PulsePixelsPerSecond = SmartRangeDouble.CreateLinear(0, 20, 2, 0.1);
                NSBacklashMS = SmartRangeInt.CreateLinear(0, 5000, 0, 10);
                WEBacklashMS = SmartRangeInt.CreateLinear(0, 5000, 0, 10);
                ImageFile = new SmartHandler<string>(imageFile);
            }

            public ISmartRangeDouble PixelsPerSecond { get; private set; }
            public ISmartRangeInt Angle { get; private set; }
            public ISmartRangeDouble PulsePixelsPerSecond { get; private set; }
            public ISmartRangeInt NSBacklashMS { get; private set; }
            public ISmartRangeInt WEBacklashMS { get; private set; }
            public ISetableSmartHandler<string> ImageFile { get; private set; }
        }

        /// <summary>
        /// The guide port of the mock: pulses move the star field; a guide started with Guide runs
        /// until StopGuiding.
        /// </summary>
        private class MockGuiderControl : IGuiderControl
        {
            private readonly GuideCameraMock camera;
            private GuideDirection? lastNS;
            private GuideDirection? lastWE;
            private int backlashLeftNS;
            private int backlashLeftWE;
            private GuideDirection? guiding;
            private DateTime guideStart;

            public MockGuiderControl(GuideCameraMock camera)
            {
                this.camera = camera;
            }

            /// <summary>
            /// The part of a pulse left after the backlash taken up by a turn of direction.
            /// </summary>
            public int TakeUpBacklash(GuideDirection direction, int ms, int backlash)
            {
                bool isNS = direction == GuideDirection.North || direction == GuideDirection.South;
                GuideDirection? last = isNS ? lastNS : lastWE;
                int left = isNS ? backlashLeftNS : backlashLeftWE;
                if (last != direction)
                {
                    left = last == null ? 0 : backlash;
                }
                int taken = Math.Min(left, ms);
                left -= taken;
                if (isNS) { lastNS = direction; backlashLeftNS = left; }
                else { lastWE = direction; backlashLeftWE = left; }
                return ms - taken;
            }

            public IDeviceConnection Connection { get { return camera.Connection; } }

            public ISmartHandler<bool> HasGuiderControl { get { return SmartHandler.AlwaysTrue; } }

            public void Guide(GuideDirection direction)
            {
                StopGuiding();
                guiding = direction;
                guideStart = camera.Timing.GetTime();
            }

            public void GuidePort(int nibble)
            {
                for (int bit = 0; bit < 4; bit++)
                {
                    if ((nibble & (1 << bit)) != 0)
                    {
                        Guide((GuideDirection)bit);
                        return;
                    }
                }
                StopGuiding();
            }

            public void PulseGuide(GuideDirection direction, int ms)
            {
                camera.Pulse(direction, ms);
            }

            public void StopGuiding()
            {
                if (guiding == null)
                {
                    return;
                }
                camera.Pulse(guiding.Value, (int)(camera.Timing.GetTime() - guideStart).TotalMilliseconds);
                guiding = null;
            }
        }
    }
}
