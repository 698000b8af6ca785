/*
 * Exposes exposure time and binning as settings that offer fixed choice lists and push each chosen
 * value to the camera controller. A static constructor builds both lists once per process. Each
 * instance wraps them in nw objects, seeded with the controller's current values and with
 * callbacks whose boolean result comes from the controller calls.
 */
namespace Ixsalin.Core
{
    using App.Imaging;
    using System;

    public class ExposureSettings : SettingsBase<IExposureSettingsDetails>, IExposureSettings, IExposureSettingsDetails, ISettings
    {
        private static IItemList<double> ExposureValues;
        private static IItemList<double> BinningValues;

        private ICameraController control;
        private nw exposureSecs;
        private nw binning;

        static ExposureSettings()
        {
            // Binning choices are the powers of two from 1 to 8, stored as doubles even though
            // SetBinning takes an int.
            BinningValues = new ReadOnlyArray<double>(new double[] { 1.0, 2.0, 4.0, 8.0 });

            // Exposure choices rise strictly: seven short values up to 1 s, then 18 steps of 0.5
            // up to 10 s, 10 steps of 1 up to 20 s, 6 steps of 5 up to 50 s and 7 steps of 10 up
            // to 120 s, 48 values in all.
            ExtendedList<double> values = new ExtendedList<double>();
            values.Append(0.001);
            values.Append(0.005);
            values.Append(0.01);
            values.Append(0.05);
            values.Append(0.1);
            values.Append(0.5);
            values.Append(1.0);
            double exposure = 1.0;
            for (int i = 0; i < 0x12; i++)
            {
                exposure += 0.5;
                values.Append(exposure);
            }
            for (int j = 0; j < 10; j++)
            {
                exposure += 1.0;
                values.Append(exposure);
            }
            for (int k = 0; k < 6; k++)
            {
                exposure += 5.0;
                values.Append(exposure);
            }
            for (int m = 0; m < 7; m++)
            {
                exposure += 10.0;
                values.Append(exposure);
            }

            ExposureValues = values;
        }

        public ExposureSettings(ICameraController control)
        {
            this.control = control;
            this.exposureSecs = new nw(ExposureValues, control.cci.TotalSeconds, nj.blv(new Func<double, bool>(SetExposureSecs)));
            this.binning = new nw(BinningValues, (double)control.ccj, nj.blv(new Func<int, bool>(SetBinning)));
        }

        /// <summary>
        /// Both controller calls always run, so the second is made even when the first returns
        /// true; the result is true if either call returned true.
        /// </summary>
        private bool SetBinning(int value)
        {
            bool bin = this.control.wd(value);
            bool noStackBin = this.control.aep(value);

            if (bin)
            {
                return true;
            }

            return noStackBin;
        }

        private bool SetExposureSecs(double exposureSecs)
        {
            // Converts seconds to a TimeSpan, so 0.5 becomes 500 ms, and calls sj only when the
            // controller call returns true.
            TimeSpan exposure = TimeSpan.FromSeconds(exposureSecs);
            if (this.control.ua(exposure))
            { 
                sj();
                return true;
            }
            return false;
        }



        public IValueSetting ExposureSecs
        {
            get
            {
                return this.exposureSecs;
            }
        }

        /// <summary>
        /// The explicit interface members return the same nw objects as the public properties, so
        /// both views share one value.
        /// </summary>
        IValueHolder IExposureSettingsDetails.ExposureSecs
        {
            get
            {
                return this.exposureSecs;
            }
        }


        public IValueSetting Binning
        {
            get
            {
                return this.binning;
            }
        }

        IValueHolder IExposureSettingsDetails.Binning
        {
            get
            {
                return this.binning;
            }
        }
    }
}
