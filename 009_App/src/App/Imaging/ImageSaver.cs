/*
 * Collects small imaging support types around an image saver that acts only while enabled and
 * pointed at a valid directory. A background processor builds results on its own thread and hands
 * them to listeners. Colour balance appears both as a plain value holder and as a settings object
 * that defaults to a shared preset. The file also has value holders for points and distances, a
 * date type that ignores time of day, and parameter and mapping containers. Most types here only
 * store values; behaviour lives in their other partial parts.
 */
using System;
using System.Text;
using System.Threading;

using Ixsalin.Core;

namespace App.Imaging
{
    public partial class ImageSaver : SaverBase, IExposureCapture
    {
        private bool enabled;
        private IxsalinDirectory directory;
        private string imagePath;
        private string detailsPath;
        private string timeStamp;

        /// <summary>
        /// Starts disabled, so nothing is active until Enabled is set and the directory is valid.
        /// </summary>
        public ImageSaver()
        {
            enabled = false;
            directory = new IxsalinDirectory();

            // Refresh runs again whenever the directory reports an update, so directory changes
            // are re-evaluated the same way as Enabled changes.
            directory.Updated += Refresh;
        }

        public event EventHandler DetailsSaved;

        /// <summary>
        /// Empty hook that a derived saver can override to write its own details for a directory
        /// and time string.
        /// </summary>
        protected virtual void DoSaveDetails(string dir, string timeString)
        {
        }

        /// <summary>
        /// True only when both conditions hold; for example, enabled with an invalid directory
        /// gives false.
        /// </summary>
        private bool IsActive
        {
            get
            {
                return enabled == true && directory.IsValid == true;
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            // The field is stored before Refresh runs, so Refresh sees the new value.
            set
            {
                enabled = value;
                Refresh();
            }
        }

        public IIxsalinDirectory Directory2
        {
            get
            {
                return directory;
            }
        }
    }

    public class DelegateWrappers
    {
        public DelegateWrappers()
        {
        }
    }

    public class ResultHolder<T> : IResultValue<T>
    {
        private T result;
        private bool hasError;
        private string error;

        public ResultHolder()
        {
        }

        /// <summary>
        /// Error is stored before HasError turns true, so a reader that sees the flag also finds
        /// the message. Result is left untouched.
        /// </summary>
        public void SetError(string message)
        {
            Error = message;
            HasError = true;
        }

        public T Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }

        public bool HasError
        {
            get
            {
                return hasError;
            }
            private set
            {
                hasError = value;
            }
        }

        public string Error
        {
            get
            {
                return error;
            }
            private set
            {
                error = value;
            }
        }
    }

    public partial class DualCounter : IFrameBounds
    {
        private CounterState primary;
        private CounterState secondary;

        public DualCounter()
        {
            primary = new CounterState(false);
            secondary = new CounterState(true);
        }

        /// <summary>
        /// For these four properties, the first argument is false for the Bound pair and true for
        /// the Limit pair; the second argument is true for the lower value and false for the upper.
        /// </summary>
        public int LowerBound
        {
            get
            {
                return GetValue(false, true);
            }
            set
            {
                SetValue(false, true, value);
            }
        }

        public int UpperBound
        {
            get
            {
                return GetValue(false, false);
            }
            set
            {
                SetValue(false, false, value);
            }
        }

        public int LowerLimit
        {
            get
            {
                return GetValue(true, true);
            }
            set
            {
                SetValue(true, true, value);
            }
        }

        public int UpperLimit
        {
            get
            {
                return GetValue(true, false);
            }
            set
            {
                SetValue(true, false, value);
            }
        }

        private partial class CounterState
        {
            private IntPtr handle;
            private bool isSecondary;
            private bool loaded;
            private int lowIndex;
            private int highIndex;

            /// <summary>
            /// Handle starts at IntPtr.Zero, loaded is false, and both indices start at -1; reads
            /// go through ReadIndex and writes through the Write methods.
            /// </summary>
            public CounterState(bool secondary)
            {
                isSecondary = secondary;
                handle = IntPtr.Zero;
                loaded = false;
                lowIndex = -1;
                highIndex = -1;
            }

            public int LowIndex
            {
                get
                {
                    return ReadIndex(true);
                }
                set
                {
                    WriteLowIndex(value);
                }
            }

            public int HighIndex
            {
                get
                {
                    return ReadIndex(false);
                }
                set
                {
                    WriteHighIndex(value);
                }
            }
        }
    }

    public class DefaultSettings
    {
        public DefaultSettings()
        {
        }
    }

    public partial class ColourBalance : IColourBalance
    {
        private double redOffset;
        private double redStretch;
        private double greenOffset;
        private double greenStretch;
        private double blueOffset;
        private double blueStretch;

        /// <summary>
        /// The default constructor leaves initial values to Reset.
        /// </summary>
        public ColourBalance()
        {
            Reset();
        }

        /// <summary>
        /// Copies the six channel values from any IColourBalance through the six-argument
        /// constructor.
        /// </summary>
        public ColourBalance(IColourBalance source)
            : this(source.RedOffset, source.RedStretch, source.GreenOffset, source.GreenStretch, source.BlueOffset, source.BlueStretch)
        {
        }

        public ColourBalance(double red, double redScale, double green, double greenScale, double blue, double blueScale)
        {
            RedOffset = red;
            RedStretch = redScale;
            GreenOffset = green;
            GreenStretch = greenScale;
            BlueOffset = blue;
            BlueStretch = blueScale;
        }

        public double RedOffset
        {
            get
            {
                return redOffset;
            }
            set
            {
                redOffset = value;
            }
        }

        public double RedStretch
        {
            get
            {
                return redStretch;
            }
            set
            {
                redStretch = value;
            }
        }

        public double GreenOffset
        {
            get
            {
                return greenOffset;
            }
            set
            {
                greenOffset = value;
            }
        }

        public double GreenStretch
        {
            get
            {
                return greenStretch;
            }
            set
            {
                greenStretch = value;
            }
        }

        public double BlueOffset
        {
            get
            {
                return blueOffset;
            }
            set
            {
                blueOffset = value;
            }
        }

        public double BlueStretch
        {
            get
            {
                return blueStretch;
            }
            set
            {
                blueStretch = value;
            }
        }
    }

    public partial class ColourBalanceSettings : UpdateNotifier, ColourBalancer, IColourBalanceView, IColourBalance
    {
        private double redOffset;
        private double redStretch;
        private double greenOffset;
        private double greenStretch;
        private double blueOffset;
        private double blueStretch;
        private bool isAutomatic;
        private AutoColourBalanceCalculatorType calculatorType;
        private IColourImage image;
        private IColourCorrector corrector;

        /// <summary>
        /// Each channel starts at offset 0 and stretch 1, and each of those goes through its
        /// setter. The automatic flag and calculator type are written straight to their fields.
        /// </summary>
        public ColourBalanceSettings()
        {
            RedOffset = 0;
            RedStretch = 1;
            GreenOffset = 0;
            GreenStretch = 1;
            BlueOffset = 0;
            BlueStretch = 1;
            isAutomatic = false;
            calculatorType = AutoColourBalanceCalculatorType.AutoAdjust;
            // Refers to the one static Standard instance from ColourPresets, so every settings
            // object built here starts with that same object, not a copy.
            corrector = ColourPresets.Standard;
        }

        public double RedOffset
        {
            get
            {
                return redOffset;
            }
            set
            {
                // Each channel setter passes the field by reference with false as the third
                // argument; the same call shape is used for all six channels.
                SetValue(ref redOffset, value, false);
            }
        }

        public double RedStretch
        {
            get
            {
                return redStretch;
            }
            set
            {
                SetValue(ref redStretch, value, false);
            }
        }

        public double GreenOffset
        {
            get
            {
                return greenOffset;
            }
            set
            {
                SetValue(ref greenOffset, value, false);
            }
        }

        public double GreenStretch
        {
            get
            {
                return greenStretch;
            }
            set
            {
                SetValue(ref greenStretch, value, false);
            }
        }

        public double BlueOffset
        {
            get
            {
                return blueOffset;
            }
            set
            {
                SetValue(ref blueOffset, value, false);
            }
        }

        public double BlueStretch
        {
            get
            {
                return blueStretch;
            }
            set
            {
                SetValue(ref blueStretch, value, false);
            }
        }

        public AutoColourBalanceCalculatorType CalculatorType2
        {
            get
            {
                return calculatorType;
            }
            set
            {
                // This SetValue call and the one in IsAutomatic pick different overloads by
                // argument type: the calculator enum here and bool there.
                SetValue(value);
            }
        }

        public bool IsAutomatic
        {
            get
            {
                return isAutomatic;
            }
            set
            {
                SetValue(value);
            }
        }
    }

    public class ColourPresets
    {
        public ColourPresets()
        {
        }

        /// <summary>
        /// Each preset is created once, when the type initialises, and every getter returns that
        /// same instance.
        /// </summary>
        private static NeutralPreset neutral = new NeutralPreset();
        private static WarmPreset warm = new WarmPreset();
        private static StandardPreset standard = new StandardPreset();

        public static IColourCorrector Neutral
        {
            get
            {
                return neutral;
            }
        }

        public static IColourCorrector Warm
        {
            get
            {
                return warm;
            }
        }

        public static IColourCorrector Standard
        {
            get
            {
                return standard;
            }
        }
    }

    public partial class NeutralPreset : ColourBalance, IColourCorrector, IColourBalance
    {
        public NeutralPreset()
        {
        }
    }

    public partial class WarmPreset : ColourBalance, IColourCorrector, IColourBalance
    {
        public WarmPreset()
        {
        }
    }

    public partial class StandardPreset : ColourBalance, IColourCorrector, IColourBalance
    {
        public StandardPreset()
        {
        }
    }

    /// <summary>
    /// The class constraint lets null stand for "no pending factory" and "no result".
    /// </summary>
    public class BackgroundProcessor<T>
      where T : class
    {
        private IActionQueue queue;
        private object sync;
        private IFactory<T> pending;
        private T result;
        private Thread worker;
        private bool running;
        private AutoResetEvent signal;

        /// <summary>
        /// The worker thread starts at the end of the constructor, after sync and signal exist,
        /// because Work uses both straight away.
        /// </summary>
        public BackgroundProcessor(IActionQueue actionQueue)
        {
            queue = actionQueue;
            ThreadHelper.Register(actionQueue, Deliver, EncodedResources.GetString(2488));

            sync = new object();
            signal = new AutoResetEvent(false);
            ThreadStart start = Work;

            worker = new Thread(start);
            running = true;
            worker.Start();
        }

        public event ValueChangedHandler<T> ResultReady;

        /// <summary>
        /// Clearing running before Set means the woken worker sees false and returns. The queued
        /// Deliver hands out any result that is still stored.
        /// </summary>
        public void Stop()
        {
            running = false;
            queue.Enqueue(Deliver);
            signal.Set();
        }

        /// <summary>
        /// The result is taken and cleared under the lock, so each stored result is raised at most
        /// once. The event is raised after the lock is released, so handlers run without holding
        /// sync.
        /// </summary>
        private void Deliver()
        {
            T value;

            value = null;

            lock (sync)
            {
                if (result == null)
                    return;

                value = result;
                result = null;
            }

            DefaultAction.Raise(ResultReady, value);
        }

        /// <summary>
        /// Only the latest factory is kept: if Submit is called twice before the worker wakes, the
        /// first factory is replaced and never built. The AutoResetEvent merges the two Sets into
        /// one wakeup.
        /// </summary>
        public void Submit(IFactory<T> factory)
        {
            lock (sync)
            {
                pending = factory;
            }

            signal.Set();
        }

        private void Work()
        {
            while (running == true)
            {
                // WaitOne with no timeout blocks until Submit or Stop signals.
                if (signal.WaitOne() == true)
                {
                    if (running == false)
                        return;

                    IFactory<T> factory;
                    
                    factory = null;

                    // Taking pending and clearing it together means a factory submitted during the
                    // build below waits for the next wakeup.
                    lock (sync)
                    {
                        factory = pending;
                        pending = null;
                    }

                    if (factory != null)
                    {
                        T value;

                        value = null;

                        // If Create throws, the exception is logged and value stays null. Storing
                        // that null then replaces any result that was not yet delivered.
                        try
                        {
                            value = factory.Create();
                        }
                        catch (Exception ex)
                        {
                            DiagnosticsCache.Log(EncodedResources.GetString(2447), ex);
                        }

                        lock (sync)
                        {
                            result = value;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Both lists are created empty, and the properties return the live lists, so callers add
    /// points directly to this object.
    /// </summary>
    public class TwoSidedPath : IHullData
    {
        private ExtendedList<Vector2> leftPoints;
        private ExtendedList<Vector2> rightPoints;

        public TwoSidedPath()
        {
            leftPoints = new ExtendedList<Vector2>();
            rightPoints = new ExtendedList<Vector2>();
        }

        public IItemList<Vector2> LeftPoints
        {
            get
            {
                return leftPoints;
            }
        }

        public IItemList<Vector2> RightPoints
        {
            get
            {
                return rightPoints;
            }
        }
    }

    public class AngleSorter
    {
        public AngleSorter()
        {
        }

        private struct PointAngle
        {
            private Vector2 point;
            private double angle;

            /// <summary>
            /// Chaining to this() fully assigns the struct, so the property setters can be called
            /// in the constructor.
            /// </summary>
            public PointAngle(Vector2 pointValue, double angleValue) : this()
            {
                Point = pointValue;
                Angle = angleValue;
            }

            public Vector2 Point
            {
                get
                {
                    return point;
                }
                private set
                {
                    point = value;
                }
            }

            public double Angle
            {
                get
                {
                    return angle;
                }
                private set
                {
                    angle = value;
                }
            }
        }
    }

    public class PointPair : IDistanceLink
    {
        private Vector2 one;
        private Vector2 two;
        private double distance;

        public PointPair(Vector2 first, Vector2 second, double pairDistance)
        {
            One = first;
            Two = second;
            Distance = pairDistance;
        }

        /// <summary>
        /// Distance is first set to 0 by the chained constructor, then replaced with
        /// first.DistanceTo(second).
        /// </summary>
        public PointPair(Vector2 first, Vector2 second)
        : this (first, second, 0)
        {
            Distance = first.DistanceTo(second);
        }

        public Vector2 One
        {
            get
            {
                return one;
            }
            private set
            {
                one = value;
            }
        }

        public Vector2 Two
        {
            get
            {
                return two;
            }
            private set
            {
                two = value;
            }
        }

        public double Distance
        {
            get
            {
                return distance;
            }
            private set
            {
                distance = value;
            }
        }
    }

    public class GeometryHelpers
    {
        private const double Tolerance = 2.5;

        public GeometryHelpers()
        {
        }

        private class MatrixHolder
        {
            private IItemList<Vector2> points;
            /// <summary>
            /// One nullable cell for each ordered pair of points; every cell starts as null. For 4
            /// points the array is 4×4, or 16 cells.
            /// </summary>
            private double?[,] distances;

            public MatrixHolder(IItemList<Vector2> pointList)
            {
                points = pointList;

                int count = pointList.Count;

                distances = new double?[count, count];
            }

            /// <summary>
            /// Reads the live list count, not the array size fixed at construction, so the two can
            /// differ if the list changes afterwards.
            /// </summary>
            public int PointCount
            {
                get
                {
                    return points.Count;
                }
            }
        }

        private class IndexPair
        {
            private int row;
            private int column;

            public IndexPair(int rowIndex, int columnIndex)
            {
                Row = rowIndex;
                Column = columnIndex;
            }

            public int Row
            {
                get
                {
                    return row;
                }
                private set
                {
                    row = value;
                }
            }

            public int Column
            {
                get
                {
                    return column;
                }
                private set
                {
                    column = value;
                }
            }
        }
    }

    public partial class DiagnosticsCache
    {
        private static bool enabled = false;
        private static string path = string.Empty;
        /// <summary>
        /// Stays null until something assigns it; the static constructor shown does not create it.
        /// </summary>
        private static ExtendedList<ILogSink> sinks;

        public DiagnosticsCache()
        {
        }
    }

    public partial class NamedEntry : ILogSink
    {
        private string name;
        private IUserDirectory directory;
        private IPixelFilter filter;
        private int count;
        private DateTime lastWrite;

        /// <summary>
        /// Count and lastWrite keep their defaults of 0 and DateTime.MinValue.
        /// </summary>
        public NamedEntry(string entryName, IUserDirectory userDirectory, IPixelFilter pixelFilter)
        {
            name = entryName;
            directory = userDirectory;
            filter = pixelFilter;
        }
    }

    public class Containers
    {
        public Containers()
        {
        }

        private class ItemHolder<T>
        {
            /// <summary>
            /// Null until assigned through Items; the constructor does not create a list.
            /// </summary>
            private ExtendedList<T> items;

            public ItemHolder()
            {
            }

            public ExtendedList<T> Items
            {
                get
                {
                    return items;
                }
                set
                {
                    items = value;
                }
            }
        }
    }

    public class EmptyShell
    {
        public EmptyShell()
        {
        }
    }

    public class IdentifiedValue : ITitledItem
    {
        private int titleId;
        private string value;

        public IdentifiedValue(int id, string text)
        {
            TitleID = id;
            Value = text;
        }

        public int TitleID
        {
            get
            {
                return titleId;
            }
            private set
            {
                titleId = value;
            }
        }

        public string Value
        {
            get
            {
                // this.value names the field, because a bare value inside the setter means the
                // setter's incoming argument.
                return this.value;
            }
            private set
            {
                this.value = value;
            }
        }
    }

    public class MappedSource : IPointCollection
    {
        private ExtendedList<IValue> items;
        private CollectionWrapper<ICoordinate, IValue> mapping;

        public MappedSource()
        {
            items = new ExtendedList<IValue>();
            // Items are held as IValue and exposed as ICoordinate through the wrapper over the
            // same list.
            mapping = new CollectionWrapper<ICoordinate, IValue>(items);
        }

        public IItemList<ICoordinate> Mapping
        {
            get
            {
                return mapping;
            }
        }
    }

    public class SizedMappedSource : IPointCollection
    {
        private int capacity;
        private ExtendedList<IValue> items;
        private CollectionWrapper<ICoordinate, IValue> mapping;

        public SizedMappedSource(int size)
        {
            // Capacity is only stored; the list is not pre-sized from it.
            capacity = size;
            items = new ExtendedList<IValue>();
            mapping = new CollectionWrapper<ICoordinate, IValue>(items);
        }

        public IItemList<ICoordinate> Mapping
        {
            get
            {
                return mapping;
            }
        }
    }

    public partial struct CalendarDate
    {
        private DateTime date;

        /// <summary>
        /// Only the date part is kept, so 14:30 on a given day becomes midnight of that day.
        /// Chaining to this() allows assigning the field in a struct constructor.
        /// </summary>
        public CalendarDate(DateTime value) : this()
        {
            date = value.Date;
        }

        public override string ToString()
        {
            return this.Format(EncodedResources.GetString(2773));
        }

        /// <summary>
        /// ValueType equality compares the single date field, so two values made at different times
        /// on the same day are equal; GetHashCode is consistent with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static CalendarDate Today
        {
            get
            {
                // DateTime.Now gives local time, so Today follows the machine's local calendar
                // day.
                return new CalendarDate(DateTime.Now);
            }
        }

        public static CalendarDate Minimum
        {
            get
            {
                return new CalendarDate(DateTime.MinValue);
            }
        }

        public int Day
        {
            get
            {
                return date.Day;
            }
        }

        public int Month
        {
            get
            {
                return date.Month;
            }
        }

        public int Year
        {
            get
            {
                return date.Year;
            }
        }
    }

    public partial class FallbackSettings : IFilterPipeline
    {
        public FallbackSettings()
        {
        }
    }
}
