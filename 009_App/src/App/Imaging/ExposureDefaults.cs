/*
 * Supplies fixed exposure defaults: a one-second duration, and a binning range whose minimum and
 * maximum are both 1. The values are set in the constructor and exposed through getters only, so
 * every instance reports the same figures.
 */
namespace App.Imaging
{
    using System;

    public class ExposureDefaults : IExposureRequest
    {
        private TimeSpan defaultDuration;
        private int minBinning;
        private int maxBinning;

        public ExposureDefaults()
        {
            this.defaultDuration = TimeSpan.FromSeconds(1.0);
            this.minBinning = 1;
            this.maxBinning = 1;
        }

        public TimeSpan DefaultDuration
        {
            get
            {
                return this.defaultDuration;
            }
        }

        public int MinBinning
        {
            get
            {
                return this.minBinning;
            }
        }

        public int MaxBinning
        {
            get
            {
                return this.maxBinning;
            }
        }
    }
}
