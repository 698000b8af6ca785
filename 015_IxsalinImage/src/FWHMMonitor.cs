/*
 * Tracks FWHM readings across a run of images and keeps the latest value, the maximum seen and two
 * data series fed by every reading. One series is keyed by accumulated exposure seconds and the
 * other by image count. Every change fires an update so listeners can refresh.
 */
using Ixsalin.Core;
using System;
using System.Linq;
namespace Ixsalin.Image
{
    public class FWHMMonitor : BaseSimpleUpdatable, IFWHMMonitor
    {
        private LimitedDataSet timeSet;
        private LimitedDataSet nmrImageSet;
        private double maxFWHM;
        private double? current;
        private int count;

        public FWHMMonitor()
        {
            timeSet = new LimitedDataSet(30);
            nmrImageSet = new LimitedDataSet(30);
            maxFWHM = 0;
        }

        public void Reset()
        {
            timeSet.Reset();
            nmrImageSet.Reset();
            current = null;
            count = 0;
            maxFWHM = 0;
            this.FireUpdated();
        }

        public void CopyFrom(IFWHMMonitor monitor)
        {
            Reset();
            timeSet.CopyFrom(monitor.TimeSet);
            nmrImageSet.CopyFrom(monitor.NmrImageSet);
            // Restores the image counter from the last X of the count series, so later Updates
            // continue numbering from there.
            count = nmrImageSet.Data.Count > 0 ? (int)nmrImageSet.Data.Last().X : 0;
            maxFWHM = monitor.MaxFWHM;

            if (monitor.HasFWHM)
            {
                current = monitor.FWHM;
            }
            else
            {
                current = null;
            }
            this.FireUpdated();
        }

        public void Update(IImagePlus image)
        {
            this.Update(image.Image.Details.ExposureTime, image.FWHM);
        }

        public void Update(TimeSpan exposureTime, double fwhm)
        {
            current = fwhm;
            // The first reading sits at X=0 in both series; later ones add the exposure to the
            // previous time and bump the counter, so 2 s exposures give times 0, 2, 4 and counts
            // 0, 1, 2.
            if (timeSet.Data.Count == 0)
            {
                timeSet.AddData(0, fwhm);
                nmrImageSet.AddData(0, fwhm);
            }
            else
            {
                count++;
                timeSet.AddData(timeSet.Data.Last().X + exposureTime.TotalSeconds, fwhm);
                nmrImageSet.AddData(count, fwhm);
            }
            // maxFWHM starts at 0, so zero or negative readings never raise it.
            if (fwhm > maxFWHM)
            {
                maxFWHM = fwhm;
            }

            this.FireUpdated();
        }

        public IDataSet TimeSet
        {
            get { return timeSet; }
        }

        public IDataSet NmrImageSet
        {
            get { return nmrImageSet; }
        }

        public double MaxFWHM
        {
            get { return maxFWHM; }
        }

        public bool HasFWHM
        {
            get { return current.HasValue; }
        }

        /// <summary>
        /// Returns 0 when no reading exists; check HasFWHM to tell that apart from a real reading
        /// of 0.
        /// </summary>
        public double FWHM
        {
            get 
            {
                if (!current.HasValue) 
                {
                    return 0;
                }
                return current.Value;
            }
        }
    }
}
