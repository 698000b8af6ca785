/*
 * Holds the settings of one sequence row as handlers and ranges that views can bind to and edit.
 * These are an ID, an on flag, a filename, binning, exposure time, filter wheel position and a
 * script location. One constructor builds a fresh row with defaults, and the other rebuilds a row
 * from stored values.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class SequenceRow : ISequenceRow
    {
        /// <summary>
        /// A new row with an empty filename.
        /// </summary>
        public SequenceRow() : this(string.Empty) { }

        public SequenceRow(string name)
        {
            // Each new row gets a freshly generated Guid, so two default rows never share an ID.
            ID = new SmartHandler<Guid>(Guid.NewGuid());
            Filename = new SmartHandler<string>(name);
            On = new SmartHandler<bool>(true);
            Binning = SmartRangeInt.CreateLinear(1, 16, 1, 1);
            // Exposure times come from the fixed CameraExposureDefaults list, and the row starts
            // at one second.
            ExposureTime = SmartRangeTimeSpan.CreateList(CameraExposureDefaults.ExposureValues);
            ExposureTime.Value.Value = TimeSpan.FromSeconds(1);
            FilterWheel = SmartRangeInt.CreateLinear(1, 9, 1, 1);
            Script = new SmartHandler<string>(string.Empty);
        }

        /// <summary>
        /// Restores a saved row. The id string must be a valid Guid format, or the Guid constructor
        /// throws.
        /// </summary>
        public SequenceRow(string id, bool on, string filename, string scriptLocation, TimeSpan exposureTime, int binning, int filterWheel)
        {
            ID = new SmartHandler<Guid>(new Guid(id));
            Filename = new SmartHandler<string>(filename);
            On = new SmartHandler<bool>(on);
            Binning = SmartRangeInt.CreateLinear(1, 16, binning, 1);
            ExposureTime = SmartRangeTimeSpan.CreateList(CameraExposureDefaults.ExposureValues);
            // The exposure is set only after the list range exists, because the range must exist
            // before a value can be written to it.
            ExposureTime.Value.Value = exposureTime;
            FilterWheel = SmartRangeInt.CreateLinear(1, 9, filterWheel, 1);
            Script = new SmartHandler<string>(scriptLocation);
        }

        public ISmartHandler<Guid> ID { get; private set; }
        public ISetableSmartHandler<string> Filename { get; private set; }
        public ISetableSmartHandler<bool> On { get; private set; }
        public ISmartRangeInt Binning { get; private set; }
        public ISmartRangeTimeSpan ExposureTime { get; private set; }
        public ISmartRangeInt FilterWheel { get; private set; }
        public ISetableSmartHandler<string> Script { get; private set; }
    }
}
