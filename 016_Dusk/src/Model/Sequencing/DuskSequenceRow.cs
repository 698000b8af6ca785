/*
 * Represents one entry of an imaging sequence: whether it runs, an exposure time and a binning
 * chosen from fixed value lists, a 1-based filter-wheel position, a file name and a script. The
 * static constructor builds the value lists once. Each constructor either draws a new ID from the
 * shared counter or, when restoring, takes a stored ID and raises the counter to it, so rows
 * created later get higher IDs.
 */
namespace Dusk.Model.Sequencing
{
    using System;
    using Ixsalin.Core;

    public class DuskSequenceRow : IDuskSequenceRow
    {
        /// <summary>
        /// Shared by all rows; the row constructors here pass only the long list.
        /// </summary>
        private static readonly IArray<double> exposureValues;
        private static readonly IArray<double> longExposureValues;
        private static readonly IArray<double> binningValues;
        private readonly RangeValueControlLinearMinMax filterWheel;

        /// <summary>
        /// Last ID handed out. Every constructor except the restoring one increments it and takes
        /// the new value; for example, at 7 the next row gets ID 8 and, where the default name is
        /// used, Image_8.
        /// </summary>
        internal static int IDCounter;

        static DuskSequenceRow()
        {
            // Starts with seven fixed values from .001 to 1.0. Each loop below adds to the running
            // value, so the steps chain: 1.5 to 10 by .5, 11 to 20 by 1, 25 to 50 by 5, then 60 to
            // 120 by 10, 48 values in all.
            var nums = new SimpleArray<double>{{.001, true }, {.005, true}, {.01, true}, {.05, true}, {.1, true}, {0.5, true}, {1.0, true}};

            var value = 1.0;
            for (var i = 0; i < 18; i++)
            {
                value += .5;
                nums.Add(value);
            }

            for (var i = 0; i < 10; i++)
            {
                value += 1.0;
                nums.Add(value);
            }

            for (var i = 0; i < 6; i++)
            {
                value += 5;
                nums.Add(value);
            }

            for (var i = 0; i < 7; i++)
            {
                value += 10;
                nums.Add(value);
            }
            exposureValues = nums;

            // The long list copies those 48 values and keeps stepping from 120: 140 to 300 by 20,
            // 330 to 600 by 30, then 660 to 3600 by 60, 117 values in all.
            var numsLong = new SimpleArray<double>();
            foreach (var t in nums)
            {
                numsLong.Add(t);
            }

            for (var i = 0; i < 9; i++)
            {
                value += 20;
                numsLong.Add(value);
            }

            for (var i = 0; i < 10; i++)
            {
                value += 30;
                numsLong.Add(value);
            }

            for (var i = 0; i < 50; i++)
            {
                value += 60;
                numsLong.Add(value);
            }

            longExposureValues = numsLong;        
            
            // Binning options; most constructors default to 4.
            binningValues = new RawArray<double>(new []{1.0, 2.0, 4.0, 8.0});
        }

        /// <summary>
        /// Generic useless constructor needed 
        /// to restore from disk.
        /// </summary>
        public DuskSequenceRow(int fwNmrPositions)
        {
            this.ID = DuskSequenceRow.IDCounter = DuskSequenceRow.IDCounter + 1;
            this.On = new SmartHandler<Boolean>(true);
            // Defaults are exposure 1.0, binning 4, filter position 1 and an empty script.
            this.ExposureTime = new RangeValueControlSetValues(DuskSequenceRow.longExposureValues, 1.0, null, null);
            this.Binning = new RangeValueControlSetValues(DuskSequenceRow.binningValues, 4, null, null);
            this.filterWheel = new RangeValueControlLinearMinMax(1, fwNmrPositions, increment:1d, value: 1d);
            this.SavedFWValue = 0.0;
            this.Filename = string.Format("Image_{0}", this.ID);
            Script = String.Empty;
        }

        /// <summary>
        /// Constructor needed to restore from disk.
        /// </summary>
        public DuskSequenceRow(Boolean On, int ID, string Filename, String script, double ExposureTime, double Binning, double FilterWheel, int fwNmrPositions)
        {
            this.ID = ID;
            this.On = new SmartHandler<Boolean>(On);
            this.ExposureTime = new RangeValueControlSetValues(DuskSequenceRow.longExposureValues, ExposureTime, null, null);
            this.Binning = new RangeValueControlSetValues(DuskSequenceRow.binningValues, Binning, null, null);
            this.filterWheel = new RangeValueControlLinearMinMax(1, fwNmrPositions, increment: 1d, value: FilterWheel);
            // Only this restoring constructor keeps the filter-wheel value in SavedFWValue; every
            // other constructor sets it to 0.
            this.SavedFWValue = FilterWheel;
            this.Filename = Filename;
            this.Script = script;

            // Restoring ID 12 while the counter is 5 lifts the counter to 12, so the next new row
            // gets 13; a smaller restored ID leaves the counter unchanged.
            if (ID > IDCounter)
                IDCounter = ID;
        }


        /// <summary>
        /// Copies the on-state, exposure, binning, filter position and script into a row with a
        /// fresh ID and default file name; the filter range is 1 to fwMax.
        /// </summary>
        public DuskSequenceRow(DuskSequenceRow row, int fwMax)
        {
            this.ID = DuskSequenceRow.IDCounter = DuskSequenceRow.IDCounter + 1;
            this.On = new SmartHandler<Boolean>(row.On.Value);
            this.ExposureTime = new RangeValueControlSetValues(DuskSequenceRow.longExposureValues, row.ExposureTime.Value, null, null);
            this.Binning = new RangeValueControlSetValues(DuskSequenceRow.binningValues, row.Binning.Value, null, null);
            this.filterWheel = new RangeValueControlLinearMinMax(1, fwMax, increment: 1d, value: row.FilterWheel.Value);
            this.SavedFWValue = 0.0;
            this.Script = row.Script;
            this.Filename = string.Format("Image_{0}", this.ID);
        }

        public DuskSequenceRow(Boolean On, double ExposureTime, double Binning, double FilterWheel, int fwNmrPositions)
        {
            this.ID = DuskSequenceRow.IDCounter = DuskSequenceRow.IDCounter + 1;
            this.On = new SmartHandler<Boolean>(On);
            this.ExposureTime = new RangeValueControlSetValues(DuskSequenceRow.longExposureValues, ExposureTime,
                                                               null, null);
            this.Binning = new RangeValueControlSetValues(DuskSequenceRow.binningValues, Binning, null, null);
            this.filterWheel = new RangeValueControlLinearMinMax(1, fwNmrPositions, increment: 1d, value: FilterWheel);
            this.SavedFWValue = 0.0;
            this.Filename = string.Format("Image_{0}", this.ID);
        }

        /// <summary>
        /// Uses fixed defaults of exposure 0.01, binning 4 and a filter range of 1 to 5 whatever
        /// the wheel has; UpdateFW can change that range later.
        /// </summary>
        public DuskSequenceRow(Boolean on)
        {
            this.ID = DuskSequenceRow.IDCounter = DuskSequenceRow.IDCounter + 1;
            this.On = new SmartHandler<Boolean>(on); 
            this.ExposureTime = new RangeValueControlSetValues(DuskSequenceRow.longExposureValues, 0.01,
                                                               null, null);
            this.Binning = new RangeValueControlSetValues(DuskSequenceRow.binningValues, 4, null, null);
            this.filterWheel = new RangeValueControlLinearMinMax(1, 5, increment: 1d, value: 1d);
            this.SavedFWValue = 0.0;
            this.Filename = string.Format("Image_{0}", this.ID);
        }

        /// <summary>
        /// Resets the filter range to 1..max; how a current value outside the new range is handled
        /// is up to SetMinMax.
        /// </summary>
        public void UpdateFW(int max)
        {
            this.filterWheel.SetMinMax(1, max);
        }

        public int ID { get; private set; }
        public String Filename { get; set; }
        public ISetableSmartHandler<Boolean> On { get; set; }
        public IRangeValueControl Binning { get; private set; }
        public IRangeValueControl ExposureTime { get; private set; }
        public RangeValueControlLinearMinMax FilterWheel { get { return this.filterWheel; } }
        public double SavedFWValue { get; private set; }

        public String Script { get; set; }
    }
}
