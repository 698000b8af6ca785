// Plays an ASCOM client of the suite's drivers: each camera takes a binned subframe and runs its
// cooler, each filter wheel moves; with "setup" each driver's WinForms setup dialog is also opened
// and closed again after a second (this needs a display, e.g. xvfb-run).
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ASCOM.DeviceInterface;
using ASCOM.Interface;

namespace AscomHost
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            bool setup = args.Contains("setup");
            if (setup)
            {
                // The local server's hidden main form, on which the camera driver shows its dialog.
                new Form { ShowInTaskbar = false, Opacity = 0 }.Show();
            }
            Camera("ASCOM.Ixsalin2.Camera", new ASCOM.Ixsalin.Camera(), setup);
            Wheel("ASCOM.SelmeZa.FilterWheel", new ASCOM.SelmeZa.FilterWheel(), setup);
            Wheel("ASCOM.SelvaRo.FilterWheel", new ASCOM.SelvaRo.FilterWheel(), setup);
        }

        static void Camera(string progId, ICameraV2 camera, bool setup)
        {
            if (setup) Setup(camera.SetupDialog);
            camera.Connected = true;
            Console.WriteLine("{0}: {1}, {2}x{3} pixels, binning up to {4}", progId, camera.Description, camera.CameraXSize, camera.CameraYSize, camera.MaxBinX);
            camera.BinX = camera.BinY = 2;
            camera.StartX = 100;
            camera.StartY = 50;
            camera.NumX = 320;
            camera.NumY = 240;
            camera.StartExposure(0.5, true);
            while (!camera.ImageReady) Thread.Sleep(100);
            int[,] image = (int[,])camera.ImageArray;
            Console.WriteLine("  image {0}x{1}, mean {2:F1}, min {3}, max {4}", image.GetLength(0), image.GetLength(1), image.Cast<int>().Average(), image.Cast<int>().Min(), image.Cast<int>().Max());
            camera.SetCCDTemperature = -10;
            camera.CoolerOn = true;
            for (int i = 0; i < 3; i++)
            {
                Thread.Sleep(2100);
                Console.WriteLine("  cooler on {0}, CCD {1:F1} C, power {2:F0} %", camera.CoolerOn, camera.CCDTemperature, camera.CoolerPower);
            }
            camera.CoolerOn = false;
            camera.Connected = false;
            camera.Dispose();
        }

        static void Wheel(string progId, IFilterWheel wheel, bool setup)
        {
            wheel.Connected = true;
            Console.WriteLine("{0}: filters {1}", progId, string.Join(", ", wheel.Names));
            foreach (short target in new short[] { 3, 1 })
            {
                wheel.Position = target;
                while (wheel.Position == -1) Thread.Sleep(100);
                Console.WriteLine("  at position {0}", wheel.Position);
            }
            if (setup) Setup(wheel.SetupDialog);
            wheel.Connected = false;
        }

        /// <summary>Runs a driver's SetupDialog, closing its modal dialog after a second.</summary>
        static void Setup(Action setupDialog)
        {
            using (var closer = new System.Windows.Forms.Timer { Interval = 1000 })
            {
                closer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        Console.WriteLine("  setup dialog \"{0}\" shown", form.Text);
                        form.Close();
                    }
                };
                closer.Start();
                setupDialog();
            }
        }
    }
}
