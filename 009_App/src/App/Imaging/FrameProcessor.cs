/*
 * Wraps a raw camera frame's pixel array together with its capture metadata, and holds the
 * process-wide set of twenty named timers used to time work such as frame logging. A frame can be
 * built from loose capture values, from metadata plus a double array, or from metadata plus an
 * existing mutable pixel stack. Only the array path computes pixel statistics and logs them, and
 * only when a logger is given; that work runs between the FrameTimer's Open and Close calls.
 * PerformanceTimers is a single static instance whose timers all read one shared Stopwatch and are
 * listed in creation order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Text;

namespace App.Imaging
{
    public class FrameProcessor : CaptureSettingsBase, IImageSeriesPair
    {
        /// <summary>
        /// Holds the pixels in width-by-height form; both the mutable PixelBuffer and the
        /// IImageSeries.Pixels view return this same object.
        /// </summary>
        private IMutablePixelStack pixelBuffer;

        #region Constructors

        /// <summary>
        /// Packs the capture values into a FrameInfo and chains to the array constructor. The order
        /// is origin Y before X and height before width, so callers passing positionally must keep
        /// it.
        /// </summary>
        public FrameProcessor(int originY, int originX, int chipHeight, int chipWidth, int xBinning, int yBinning, double exposureDuration, double effectiveGain, TimeSpan exposureTime, double[] dataset, IPixelLogger createLogger = null)
            : this(new FrameInfo(originY, originX, chipHeight, chipWidth, xBinning, yBinning, exposureDuration, effectiveGain, exposureTime), dataset, createLogger)
        {
        }

        public FrameProcessor(ICameraFrame metadata, double[] util, IPixelLogger logger = null)
            : base(ImageKind.Raw, metadata)
        {
            // Width and height are read from the metadata once, then used both for the log call
            // and for shaping the PixelStack.
            var X1 = metadata.Width;
            var Y1 = metadata.Height;

            // Without a logger, statistics and logging are skipped entirely, so building the frame
            // costs only the PixelStack wrap.
            if (logger != null)
            {
                // The frame timer brackets both the statistics pass and the log call, so its
                // reading includes both; an exception thrown in between skips the Close call.
                PerformanceTimers.Instance.FrameTimer.Open();

                IPixelStats stats = StatisticsCalculators.Instance.PixelStats.Convert(util);

                logger.Log(util, X1, Y1, stats);

                PerformanceTimers.Instance.FrameTimer.Close();
            }

            // The stack is built after logging, from the same array the logger saw.
            this.pixelBuffer = new PixelStack(util, X1, Y1);
        }

        /// <summary>
        /// Takes an already built stack as it is, with no statistics pass and no logging.
        /// </summary>
        public FrameProcessor(ICameraFrame metadata, IMutablePixelStack pixels)
            : base(ImageKind.Raw, metadata)
        {
            this.pixelBuffer = pixels;
        }
        #endregion

        #region Properties
        public IMutablePixelStack PixelBuffer
        {
            get
            {
                return this.pixelBuffer;
            }
        }

        /// <summary>
        /// Explicit interface member that exposes the buffer as an IPixelStack to callers that see
        /// the frame only as an IImageSeries.
        /// </summary>
        IPixelStack IImageSeries.Pixels
        {
            get
            {
                return this.pixelBuffer;
            }
        }
        #endregion
    }

    public partial class PerformanceTimers : ICameraController2
    {
        #region Fields

        private bool timingEnabled;

        /// <summary>
        /// One Stopwatch is shared by every TimerEntry created below, so all timers measure against
        /// the same clock.
        /// </summary>
        private Stopwatch stopwatch;

        /// <summary>
        /// Keeps the timers in creation order; timerItems is built over this same list, so Timers
        /// lists them in that order.
        /// </summary>
        private ExtendedList<TimerEntry> timers;

        private CollectionWrapper<ICameraItem, TimerEntry> timerItems;

        /// <summary>
        /// Created empty; the constructor adds nothing to it.
        /// </summary>
        private Dictionary<string, TimerEntry> timersByName;

        private TimerEntry readTimer;

        private TimerEntry timer2;

        private TimerEntry timer3;

        private TimerEntry timer4;

        private TimerEntry timer5;

        private TimerEntry timer6;

        private TimerEntry timer7;

        private TimerEntry timer8;

        private TimerEntry timer9;

        private TimerEntry timer10;

        private TimerEntry timer11;

        private TimerEntry timer12;

        private TimerEntry timer13;

        private TimerEntry timer14;

        private TimerEntry timer15;

        private TimerEntry timer16;

        private TimerEntry timer17;

        private TimerEntry timer18;

        private TimerEntry timer19;

        private TimerEntry timer20;

        #endregion

        public PerformanceTimers()
        {
            // The stopwatch and the list must exist before the timers are built, because every
            // TimerEntry takes the stopwatch and is appended to the list.
            this.stopwatch = new Stopwatch();

            this.timersByName = new Dictionary<string, TimerEntry>();

            this.timers = new ExtendedList<TimerEntry>();

            this.timerItems = new CollectionWrapper<ICameraItem, TimerEntry>(this.timers);

            // Each timer's display name comes from a numbered encoded resource, and each field
            // keeps the entry returned by Append. The list order follows these calls, with
            // readTimer first and timer20 last.
            this.readTimer = this.timers.Append(new TimerEntry(EncodedResources.GetString(5153), this.stopwatch));

            this.timer2 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5180), this.stopwatch));

            this.timer3 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5207), this.stopwatch));

            this.timer4 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5230), this.stopwatch));

            this.timer5 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5249), this.stopwatch));
            
            this.timer6 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5268), this.stopwatch));
            
            this.timer7 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5299), this.stopwatch));
            
            this.timer8 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5320), this.stopwatch));
            
            this.timer9 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5349), this.stopwatch));
            
            this.timer10 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5380), this.stopwatch));
            
            this.timer11 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5395), this.stopwatch));
            
            this.timer12 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5420), this.stopwatch));
            
            this.timer13 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5469), this.stopwatch));
            
            this.timer14 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5494), this.stopwatch));
            
            this.timer15 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5515), this.stopwatch));
            
            this.timer16 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5540), this.stopwatch));
            
            this.timer17 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5565), this.stopwatch));
            
            this.timer18 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5584), this.stopwatch));
            
            this.timer19 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5613), this.stopwatch));
            
            this.timer20 = this.timers.Append(new TimerEntry(EncodedResources.GetString(5636), this.stopwatch));
        }

        #region Singleton

        /// <summary>
        /// Built once during type initialisation and never replaced; Instance hands it out typed as
        /// ICameraController2.
        /// </summary>
        private static PerformanceTimers instance = new PerformanceTimers();

        public static ICameraController2 Instance
        {
            get { return PerformanceTimers.instance; }
        }

        #endregion

        #region Events

        public event EventHandler TimerStarted;

        public event EventHandler TimerStopped;

        #endregion
        #region Properties

        /// <summary>
        /// The setter goes through SetTimingEnabled instead of assigning the field, so any work
        /// tied to a change runs there.
        /// </summary>
        public bool TimingEnabled
        {
            get
            {
                return this.timingEnabled;
            }
            set
            {
                this.SetTimingEnabled(value);
            }
        }

        public ICameraItem ReadTimer
        {
            get { return this.readTimer; }
        }

        public ICameraItem Timer2
        {
            get { return this.timer2; }
        }

        public ICameraItem Timer3
        {
            get { return this.timer3; }
        }

        public ICameraItem Timer4
        {
            get { return this.timer4; }
        }

        public ICameraItem Timer5
        {
            get { return this.timer5; }
        }

        public ICameraItem Timer6
        {
            get { return this.timer6; }
        }

        public ICameraItem Timer7
        {
            get { return this.timer7; }
        }

        public ICameraItem Timer8
        {
            get { return this.timer8; }
        }

        public ICameraItem Timer9
        {
            get { return this.timer9; }
        }

        public ICameraItem Timer10
        {
            get { return this.timer10; }
        }

        public ICameraItem Timer11
        {
            get { return this.timer11; }
        }

        public ICameraItem Timer12
        {
            get { return this.timer12; }
        }

        public ICameraItem Timer13
        {
            get { return this.timer13; }
        }

        public ICameraItem Timer14
        {
            get { return this.timer14; }
        }

        public ICameraItem Timer15
        {
            get { return this.timer15; }
        }

        public ICameraItem Timer16
        {
            get { return this.timer16; }
        }

        public ICameraItem Timer17
        {
            get { return this.timer17; }
        }

        public ICameraItem Timer18
        {
            get { return this.timer18; }
        }

        public ICameraItem Timer19
        {
            get { return this.timer19; }
        }

        public ICameraItem Timer20
        {
            get { return this.timer20; }
        }

        /// <summary>
        /// Exposes all twenty timers through the wrapper, in the order they were created.
        /// </summary>
        public IItemList<ICameraItem> Timers
        {
            get { return this.timerItems; }
        }

        #endregion
    }
}
