/*
 * Declares the contracts of the imaging layer: pixel stacks and frame statistics, levels and
 * colour channels, camera control, a tree of typed settings, work scheduling and action queues.
 * Pixel data enters as double[] arrays, which IPixelConverter, IByteEncoder, IBlockReader and the
 * reducer delegates turn into statistics, frame info, bytes or single values. Read-only views such
 * as ILevels and IPixelStack have mutable versions that re-declare their members with setters, so
 * one object can be handed out under either type. Change notification uses plain EventHandler
 * events or the ValueChangedHandler and ItemHandler delegates declared here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ixsalin.Core;

namespace App.Imaging
{
    /// <summary>
    /// Because this extends IEnumerable&lt;T0&gt;, implementers must also provide both the generic
    /// and the non-generic GetEnumerator, and callers can use foreach or LINQ alongside Count,
    /// First, Last and the indexer.
    /// </summary>
    public interface IItemList<T0> : IEnumerable<T0>
    {
        int Count { get; }
        T0 First { get; }
        T0 Last { get; }
        T0 this[int index] { get; }
    }
    /// <summary>
    /// Reduces the part of a pixel array bounded by the start and end indices to one T0 value.
    /// </summary>
    public delegate T0 PixelReducer<T0>(double[] pixels,int start,int end);
    /// <summary>
    /// Collapses a whole list into one item of its own element type, for example a list of doubles
    /// into one double.
    /// </summary>
    public delegate T0 ItemsReducer<T0>(IItemList<T0> items);

    public interface IGroupSplitter
    {
        /// <summary>
        /// Returns a ProcessingState and passes the groups back through an out parameter, which C#
        /// requires to be assigned, possibly to null, on every normal return, so the caller gets a
        /// value in histogram even when the state is Busy.
        /// </summary>
        ProcessingState Split(IItemList<IFrameStatistics> stats,out IFrameGroups histogram);
    }

    public interface IFrameGroups 
    {
        IItemList<IFrameStatistics> Lights { get; }

        IItemList<IFrameStatistics> Darks { get; }

        IItemList<IFrameStatistics> Flats { get; }

        IItemList<IFrameStatistics> Biases { get; }
    }

    public interface IChannelLevels
    {
        IMutableLevels Levels { get; }

        IColourBalanceView Channel { get;}
    }

    /// <summary>
    /// Levels2 is an ILevelsEditor and so offers all of IMutableLevels, while Channel2 is the
    /// ColourBalancer class rather than an interface, so implementations are tied to that concrete
    /// type.
    /// </summary>
    public interface IChannelLevelsPair : IChannelLevels
    {
        ILevelsEditor Levels2 { get; }
        ColourBalancer Channel2 { get; }
    }

    public interface IImageSource
    {
        IChannelLevels Levels { get; }
        void Publish(IImage p0);
        /// <summary>
        /// ValueChangedHandler&lt;IImage&gt; hands subscribers the image as the only argument, with
        /// no sender or EventArgs.
        /// </summary>
        event ValueChangedHandler<IImage> FrameReady;
    }
    public interface IImageSourcePair : IImageSource
    {
        /// <summary>
        /// Returns the wider IChannelLevelsPair while the inherited Levels stays typed as
        /// IChannelLevels; since the pair derives from it, one object can serve both properties.
        /// </summary>
        IChannelLevelsPair Levels3 { get; }
    }
    public interface IImageProcessor 
    {
        IImage Process(IImage cap);
    }
    public interface IPixelFilter2
    {
        bool Accept(int cols, int rows, double[] pixels, double[] cal);
    }
    public interface IFrameInfo
    {
        int ReadExposure(out int bit);
        int ReadOffset(out int delta);
        bool IsLight { get; }
        int Index { get; }
        int[] Axes { get; }
        int Width { get; }
        int Height { get; }
        event EventHandler Changed;
    }
    /// <summary>
    /// Idle is the zero value, so default(ProcessingState) and any unassigned field of this type
    /// read as Idle.
    /// </summary>
    public enum ProcessingState
    {
        Idle,Busy
    }
    public enum FilterKind
    {
        Low,Medium,High,Custom
    }

    public interface IExposureInfo
    {
        int Count { get; }
        TimeSpan Duration { get; }
        int Width { get; }
        int Height { get; }
        event EventHandler Updated;
    }
    public interface IStackingSettings
    {
        void Reset();
        bool AutoStack { get; set; }
        bool ShowHistogram { get; set; }
        int StackLimit { get; set; }
        PixelCombineType PixelCombine { get; set; }
        ImageCombineFailType CombineFailType { get; set; }
        double FWHMRejectLevel { get; set; }
        bool UseBlend { get; set; }
        bool AutoAdjust { get; set; }
        bool SaveRaw { get; set; }
        bool ShowGrid { get; set; }
        IExposureInfo Exposure { get; }
        IFrameGroups Groups { get; }
        bool IsBusy { get; }
        void Apply();
        event EventHandler Changed;
        event EventHandler Saved;
    }
    /// <summary>
    /// Adds frames, source image and alignment target to the settings, so a session can be passed
    /// wherever IStackingSettings is expected.
    /// </summary>
    public interface IStackingSession : IStackingSettings
    {
        IItemList<IFrameStatistics> Frames { get; }
        IImage Source { get; }
        IAlignmentStatus Target { get; }
    }

    /// <summary>
    /// Carries the same five summary numbers as IPixelStats but a Vector2 Pixels instead of an int
    /// Count; the two are separate types and neither converts to the other.
    /// </summary>
    public interface IFrameStatistics
    {
        Vector2 Pixels { get; }
        double Mean { get; }
        double Median { get; }
        double StdDev { get; }
        double Min { get; }
        double Max { get; }
    }
    public interface IFwhmResult
    {
        
        bool IsValid { get; }
        double FWHM { get; }
    }

    public enum ItemKind
    {
        Local,Remote,Cached
    }
    public interface INamedItem
    {
        ItemKind Type { get; }
        String Title { get; }
    }
    /// <summary>
    /// Read, Write and Group each take and return the same interface type, so calls on readers,
    /// typed settings and containers can be chained.
    /// </summary>
    public interface IItemSetting : INamedItem
    {

         IValueReader Read(IValueReader value);
         ITypedSetting Write(ITypedSetting value);
         IItemContainer Group(IItemContainer value);
        bool IsSet { get; }
    }
    public interface IValueReader : INamedItem
    {
        String Text { get; }
        bool ReadBool(out bool value);
        bool ReadInt(out int value);
        bool ReadDouble(out double value);
        bool ReadDate(out DateTime value);
    }
    /// <summary>
    /// Each Read method returns a bool and must assign its out value on every normal return, so
    /// after false the value is still set but not meaningful; the Get methods step down by name to
    /// a reader, a child setting or a container, forming the tree that ISettingsRoot.Root starts.
    /// </summary>
    public interface ITypedSetting : IItemSetting
    {
        bool ReadText(string name, out string value);
        bool ReadBool(string name, out bool value);
        bool ReadInt(string name, out int value);
        bool ReadDouble(string name, out double value);
        bool ReadDate(string name, out DateTime value);
        IValueReader GetReader(string name);
        ITypedSetting GetSetting(string name);
        IItemContainer GetContainer(string name);
    }
    public interface IItemContainer : IItemSetting
    {
        IItemList<ITypedSetting> Children { get; }
    }
    public interface ISettingsRoot
    {
        ITypedSetting Root { get; }
    }
    public enum CameraModel 
    {
        /// <summary>
        /// The nineteen members Model0 to Model18 take the implicit values 0 to 18, so inserting a
        /// member shifts every later value.
        /// </summary>
        Model0,Model1,Model2,Model3,Model4,Model5,Model6,Model7,Model8,Model9,Model10,Model11,Model12,Model13,Model14,Model15,Model16,Model17,Model18,
    }
    public interface IPixelGrid 
    {
        int Width { get; }
        int Height { get; }
        double this[int x, int y] { get; }
    }
    public interface IScaledHistogram
    {
        double Scale { get; }
        IHistogramData Histogram { get; }
    }
    public interface IImageSeries : IImage
    {
        IPixelStack Stack { get; }
    }
    public interface IImageSeriesPair : IImageSeries, IImage
    {
        IMutablePixelStack MutableStack { get; }
    }
    public interface ICameraController2
    {
        bool IsRunning { get; set; }
        event EventHandler StatusChanged;
        void Connect(string value);
        void Select(string value);
        void Start();
        void Stop();
        void Save(string value);
        ICameraItem Item1 { get; }
        ICameraItem Item2 { get; }
        ICameraItem Item3 { get; }
        ICameraItem Item4 { get; }
        ICameraItem Item5 { get; }
        ICameraItem Item6 { get; }
        ICameraItem Item7 { get; }
        ICameraItem Item8 { get; }
        ICameraItem Item9 { get; }
        ICameraItem Item10 { get; }
        ICameraItem Item11 { get; }
        ICameraItem Item12 { get; }
        ICameraItem Item13 { get; }
        ICameraItem Item14 { get; }
        ICameraItem Item15 { get; }
        ICameraItem Item16 { get; }
        ICameraItem Item17 { get; }
        ICameraItem Item18 { get; }
        ICameraItem Item19 { get; }
        ICameraItem Item20 { get; }
        IItemList<ICameraItem> Items { get; }
        event EventHandler ItemsChanged;
        void Refresh();
    }
    public interface ICameraItem
    {
        string Name { get; }
        IPixelStats Status { get; }
        double Value { get; }
        void Open();
        void Close();
    }

    /// <summary>
    /// IResultSource, IResultGroup and IResultSink form a chain: a sink accepts a group, the group
    /// lists sources, and each source exposes TryGet and a double[] Result.
    /// </summary>
    public interface IResultSource
    {
        bool TryGet();
        double[] Result { get; }
    }
    public interface IResultGroup
    {
        IItemList<IResultSource> Items { get; }
    }
    public interface IResultSink
    {
        void Accept(IResultGroup value);
    }
    public interface IByteEncoder
    {
        byte[] Encode(double[] rawPixels);
    }
    /// <summary>
    /// Bundles three consumers of the same double[] input: two converters, yielding IPixelStats and
    /// IFrameInfo, and an encoder yielding bytes.
    /// </summary>
    public interface IFrameSet
    {
        IPixelConverter<IPixelStats> Stats { get; }
        IPixelConverter<IFrameInfo> Frames { get; }
        IByteEncoder Encoder { get; }
    }


    public interface IPixelStack
    {
        int Width { get; }
        int Height { get; }
        IItemList<double> Rows { get; }
        double this[int i] { get; }
        double this[int x, int y] { get; }
        IPixelStats Bounds { get; }
        IFrameInfo Info { get; }
        IFrameInfo Scale(double normConst);
    }
    public interface IMutablePixelStack :IPixelStack
    {
        /// <summary>
        /// The new indexers keep the double type and only add setters, so one public get/set
        /// indexer in a class satisfies both this interface and IPixelStack.
        /// </summary>
        new double this[int i] { get; set; }
        new double this[int x, int y] { get; set; }
        double[] Data { get; }
        byte[] ToBytes();
        /// <summary>
        /// Returns the same IItemList&lt;IFrameStatistics&gt; type that the given IBlockReader's
        /// ReadBlock produces.
        /// </summary>
        IItemList<IFrameStatistics> Reduce(IBlockReader calculator);
        IRegionGrid Crop(int hBin, int vBin, IRegionSplitter resultFilter);
        IFwhmResult Measure(IFrameStatistics stat);
        Vector2 Analyse(IFrameStatistics stat);
        void Apply(IPixelFilter other);
    }
    public interface ILevels
    {
        double Black { get; }
        double White { get; }
        double Gray { get; }
    }
    /// <summary>
    /// Same pattern as IMutablePixelStack: setters are added without changing the double type, so
    /// one get/set property per name implements both ILevels and IMutableLevels, while Enabled and
    /// Changed exist only at this level.
    /// </summary>
    public interface IMutableLevels : ILevels
    {
        new double Black { get; set; }
        new double White { get; set; }
        new double Gray { get; set; }
        bool Enabled { get; set; }
        event EventHandler Changed;
    }
    public interface ILevelsEditor : IMutableLevels
    {
        void Adjust(IPixelStats rowPix, IFrameInfo bpx);
        void Load(IStarProcessor info);
    }

    public interface IProcessor
    {
        void Run();
    }
    /// <summary>
    /// The three buffer sources share Run from IProcessor and differ only in the pointer type of
    /// Buffer; pointer members need an unsafe context, so any project implementing or using them
    /// must compile with unsafe code enabled.
    /// </summary>
    public interface IDoubleBufferSource : IProcessor
    {
        unsafe double* Buffer { get; }
    }
    public interface IUShortBufferSource : IProcessor
    {
        unsafe ushort* Buffer { get; }
    }
    public interface IByteBufferSource : IProcessor
    {
        unsafe byte* Buffer { get; }
    }
    public interface IStatusSource
    {
        void Refresh();
        bool IsReady { get; }
        event EventHandler StatusChanged;
    }
    public interface IProgressSource
    {
        bool IsActive { get; }
        event EventHandler ProgressChanged;
        double Progress { get; }
        event EventHandler Completed;
    }
    public interface IWorkItem
    {
        void Execute(double num);
        void Cancel();
        bool IsDone { get; }
    }
    public interface IWorkScheduler
    {
        void Schedule(IWorkItem threadInfo);
    }
    /// <summary>
    /// Adds Gamma and a separate event for each value; IObserver here is the non-generic
    /// App.Imaging one with Notify(Object), kept apart from System.IObserver&lt;T&gt; by its
    /// generic arity even with using System in scope.
    /// </summary>
    public interface IAdjustableLevels : IObserver
    {
        double Black { get; set; }
        event EventHandler BlackChanged;
        double White { get; set; }
        event EventHandler WhiteChanged;
        double Gray { get; set; }
        event EventHandler GrayChanged;
        double Gamma { get; set; }
        event EventHandler GammaChanged;
    }
    public interface IValueSetter
    {
        void SetValue(double time);
    }
    public interface IValueHolder
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        double Value { get; set; }
    }
    /// <summary>
    /// Joins a settable Value with Increase, Decrease and their CanIncrease and CanDecrease flags;
    /// the core settings interfaces re-declare their IValueHolder values as this type.
    /// </summary>
    public interface IValueSetting : IValueHolder,IObserver
    {
        bool CanIncrease { get; }
        bool CanDecrease { get; }
        void Increase();
        void Decrease();
        event EventHandler Updated;
    }
    public interface IDirectoryHolder
    {
        bool IsEnabled { get; set; }
        event EventHandler PathChanged;
        IIxsalinDirectory Directory { get; }
    }
    public interface ICounted
    {
        int Count { get; }
        IImage ItemAt(int i);
    }
    public interface IIndexedText
    {
        int Length { get; }
        string TextAt(int i);
    }
    public interface IStringParser
    {
        IImage Parse(string path);
    }
    public interface ISettingsModeHolder
    {
        SettingsMode Mode { get; set; }
    }
    public interface IPresetFactory<T0>
    {
        T0 CreateDefault();
        /// <summary>
        /// creates preset setting object for the given mode
        /// </summary>
        /// <param name="mode">The mode.</param>
        T0 CreatePreset(SettingsMode mode);
    }
    public interface ISettingsHolder<T0> : ISettingsModeHolder, ISettings
    {
        /// <summary>
        /// gets the value of the setting at this moment
        /// </summary>
        T0 Current { get; }
    }
    public interface IBlockReader
    {
        IItemList<IFrameStatistics> ReadBlock(
            double[] pixels,
            int columns,
            int rows,
            IPixelStats stats);
    }
    /// <summary>
    /// ItemHandler and ValueChangedHandler share the void(T0) shape but are distinct delegate
    /// types, so an instance of one cannot be assigned to an event of the other without wrapping it
    /// in a new delegate.
    /// </summary>
    public delegate void ItemHandler<T0>(T0 t);
    public delegate void ValueChangedHandler<T0>(T0 t);

    public interface IResultHolder<T0>
    {
        T0 Result { get; }
    }
    public interface IFrameCalc
    {
        IFrameStatistics First { get; }
        IFrameStatistics Second { get; }
        double Ratio { get; }
        double Offset { get; }
        ShiftVector Summary { get; }
    }
    public interface IFrameCalcPair
    {
        IFrameStatistics First { get; }
        IFrameStatistics Second { get; }
        IFrameStatistics Third { get; }
        double Ratio { get; }
        double Offset { get; }
    }
    public interface IPixelStats
    {
        int Count { get; }
        double Mean { get; }
        double Median { get; }
        double StdDev { get; }
        double Min { get; }
        double Max { get; }
    }
    /// <summary>
    /// EnqueueAt takes, beyond the action, a date, an ITimeConverter that maps one DateTime to
    /// another, and a message.
    /// </summary>
    public interface IActionQueue
    {
        void Enqueue(Action action);
        void EnqueueAt(Action action,ITimeConverter adjuster,DateTime date,string message);
    }
    public interface IDeferredQueue : IActionQueue
    {
        void Flush();
        void Discard();
    }
    /// <summary>
    /// Inherits the Updated event from IUpdatable, so implementations provide it next to
    /// NotifyUpdate and NotifyReset.
    /// </summary>
    public interface IUpdateNotifier :IUpdatable
    {
        void NotifyUpdate();
        void NotifyReset();
    }
    public interface ITimeConverter
    {
        DateTime Convert(DateTime date);
    }
    public interface IHistogramData
    {
        int Bins { get; }
        /// <summary>
        /// IndexerName changes the compiled name of the indexer from Item to Value, which only code
        /// using reflection or other languages sees; C# callers still write data[i].
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Value")]
        double this[int i] { get; }
    }
    public interface IStringLister
    {
        IItemList<string> List(string input);
    }
    /// <summary>
    /// Writing goes through a streaming XmlWriter but reading receives an already parsed XElement,
    /// and both take the target as a plain Object, so implementations cast it to reach its members.
    /// </summary>
    public interface IXmlPersistable
    {
        String Tag { get; } 
        void WriteXml(System.Xml.XmlWriter writer, Object obj);
        void ReadXml(System.Xml.Linq.XElement element, Object obj);
    }
}
