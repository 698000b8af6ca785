/*
 * Implements a demonstration camera with fixed identity text, and tracks replay progress in a
 * nested state object over a file directory. The constructor wires one IxsalinDirectory to both
 * the camera and that state: each subscribes to its Updated event, and the state also loads its
 * file list at once. Status text and directory state are forwarded to the state object, while the
 * option toggles are plain stored flags. The same file also defines small value holders
 * (credentials, account, document info), an account registry, a two-action task with a busy flag
 * and an exposure-statistics holder.
 */
namespace App.Imaging
{
    using Ixsalin.Core;
    using System;
    using System.Threading;
    using System.Windows.Threading;

    public partial class DemoCamera : CameraBase, ICameraSettings2, ICameraControls, ICameraSession, ICamera, Ixsalin.Core.IAvailableCamera
    {
        /// <summary>
        /// DemoName and ReplayName are public constants; SerialNumber below returns the same text
        /// as DemoName but as its own literal, so changing one does not change the other.
        /// </summary>
        public const string DemoName = "DemoCam";
        public const string ReplayName = "Replay Cam";
        private Ixsalin.Core.CameraDetails cameraDetails;
        private DateTime exposureStart;
        private bool exposing;
        private TimeSpan exposureDuration;
        private Ixsalin.Core.IxsalinDirectory directory;
        private DemoCameraState state;
        private CameraContext context;

        private Ixsalin.Core.ISettingEditor settingEditor;
        private bool coolingEnabled;
        private bool warmupEnabled;
        private bool autoExpose;
        private bool autoSave;
        private bool showHistogram;

        public DemoCamera(IFilterPipeline pipeline) : base(pipeline)
        {
            this.cameraDetails = new Ixsalin.Core.CameraDetails();
            // The context gets the shared SimulatedSource instance from ImageSources, so every
            // DemoCamera refers to the same source object, together with the same pipeline passed
            // to the base constructor.
            this.context = new CameraContext(ImageSources.SimulatedSource, AnalyzerProvider.Analyzer, pipeline);
            this.directory = new Ixsalin.Core.IxsalinDirectory();
            // The camera subscribes before the state object is built, and the state then adds its
            // own handler to the same directory, so one Updated event reaches both.
            this.directory.Updated += new EventHandler(this.OnDirectoryUpdated);
            // DemoCameraState reads from the directory in its own constructor, so the directory
            // must exist and be wired before this line.
            this.state = new DemoCameraState(this.directory);
            // Hooks the camera to the state's Completed event.
            this.state.Completed += new EventHandler(this.OnReplayCompleted);
            this.coolingEnabled = false;
            
            this.warmupEnabled = false;
            this.autoExpose = false;
            this.autoSave = false;
            this.showHistogram = false;
                        
            // Runs the update handler once directly, so its setup happens at construction instead
            // of waiting for the directory's first Updated event.
            this.OnDirectoryUpdated();
        }
        

        /// <summary>
        /// Returns the display name, so any list that shows the camera via ToString sees
        /// "Demonstration camera".
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        public string Name
        {
            get
            {
                return "Demonstration camera";
            }
        }

        public string SerialNumber
        {
            get
            {
                return "DemoCam";
            }
        }

        public Ixsalin.Core.CameraType Type
        {
            get
            {
                return Ixsalin.Core.CameraType.Demo;
            }
        }

        /// <summary>
        /// Always -1 for every instance; the value never varies.
        /// </summary>
        public int DeviceNumber
        {
            get
            {
                return -1;
            }
        }

        public Ixsalin.Core.ICameraDetails CameraDetails
        {
            get
            {
                return this.cameraDetails;
            }
        }

        public Ixsalin.Core.IIxsalinDirectory Directory3
        {
            get
            {
                return this.directory;
            }
        }

        /// <summary>
        /// Both status strings are produced by the state object on each read rather than cached
        /// here.
        /// </summary>
        public string StatusText
        {
            get
            {
                return this.state.GetStatusText();
            }
        }

        public string SecondaryStatusText
        {
            get
            {
                return this.state.GetSecondaryStatusText();
            }
        }

        /// <summary>
        /// These option setters only store the flag; the setters themselves raise no change
        /// notification.
        /// </summary>
        public bool CoolingEnabled
        {
            get
            {
                return this.coolingEnabled;
            }
            set
            {
                this.coolingEnabled = value;
            }
        }

        public bool WarmupEnabled
        {
            get
            {
                return this.warmupEnabled;
            }
            set
            {
                this.warmupEnabled = value;
            }
        }

        public bool AutoExpose
        {
            get
            {
                return this.autoExpose;
            }
            set
            {
                this.autoExpose = value;
            }
        }

        public bool AutoSave
        {
            get
            {
                return this.autoSave;
            }
            set
            {
                this.autoSave = value;
            }
        }

        public bool ShowHistogram
        {
            get
            {
                return this.showHistogram;
            }
            set
            {
                this.showHistogram = value;
            }
        }

        /// <summary>
        /// Hands out the nested state object through its ICameraStatus interface; callers get the
        /// live object, not a snapshot.
        /// </summary>
        public ICameraStatus DirectoryState
        {
            get
            {
                return this.state;
            }
        }

        private partial class DemoCameraState : UpdateNotifier, ICameraStatus
        {
            /// <summary>
            /// Backing delegates for the two events; the accessors below update them with
            /// compare-and-swap instead of a lock.
            /// </summary>
            private EventHandler refreshed;
            private EventHandler completed;
            private Ixsalin.Core.IxsalinDirectory directory;
            private ExposurePhase phase;
            private int index;
            private string[] files;

            /// <summary>
            /// Keeps the directory, subscribes LoadFiles to its Updated event and also calls
            /// LoadFiles right away, so loading happens at construction and again on every later
            /// update.
            /// </summary>
            public DemoCameraState(Ixsalin.Core.IxsalinDirectory directory)
            {
                this.directory = directory;
                this.directory.Updated += new EventHandler(this.LoadFiles);
                this.LoadFiles();
            }

            public event EventHandler Refreshed
            {
                add
                {
                    // Lock-free add: read the current delegate, build the combined one, and store
                    // it only if the field still holds what was read. If another thread changed it
                    // meanwhile, CompareExchange returns the newer value and the loop retries with
                    // it, so no concurrent subscription is lost.
                    EventHandler eventHandler = this.refreshed;
                    EventHandler eventHandler2;
                    do
                    {
                        eventHandler2 = eventHandler;
                        EventHandler value2 = (EventHandler) Delegate.Combine(eventHandler2, value);
                        eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.refreshed, value2, eventHandler2);
                    }
                    while (eventHandler != eventHandler2);
                }
                remove
                {
                    // Removal uses the same retry loop with Delegate.Remove; removing a handler
                    // that was never added leaves the delegate unchanged.
                    EventHandler eventHandler = this.refreshed;
                    EventHandler eventHandler2;
                    do
                    {
                        eventHandler2 = eventHandler;
                        EventHandler value2 = (EventHandler) Delegate.Remove(eventHandler2, value);
                        eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.refreshed, value2, eventHandler2);
                    }
                    while (eventHandler != eventHandler2);
                }
            }

            public event EventHandler Completed
            {
                add
                {
                    // Same compare-and-swap pattern as Refreshed, applied to the completed
                    // delegate.
                    EventHandler eventHandler = this.completed;
                    EventHandler eventHandler2;
                    do
                    {
                        eventHandler2 = eventHandler;
                        EventHandler value2 = (EventHandler) Delegate.Combine(eventHandler2, value);
                        eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.completed, value2, eventHandler2);
                    }
                    while (eventHandler != eventHandler2);
                }
                remove
                {
                    EventHandler eventHandler = this.completed;
                    EventHandler eventHandler2;
                    do
                    {
                        eventHandler2 = eventHandler;
                        EventHandler value2 = (EventHandler) Delegate.Remove(eventHandler2, value);
                        eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.completed, value2, eventHandler2);
                    }
                    while (eventHandler != eventHandler2);
                }
            }

            /// <summary>
            /// Length of files; this throws if files is null, so files must already be set.
            /// </summary>
            public int StepCount
            {
                get
                {
                    return this.files.Length;
                }
            }

            /// <summary>
            /// Returns index + 1 with no bounds check; IsFinished compares it against the file
            /// count.
            /// </summary>
            public int NextIndex
            {
                get
                {
                    return (this.index + 1);
                }
            }

            /// <summary>
            /// With 3 files, index 1 gives NextIndex 2 (not finished) and index 2 gives 3
            /// (finished). With an empty list, any index of 0 or more counts as finished.
            /// </summary>
            public bool IsFinished
            {
                get
                {
                    return (this.NextIndex >= this.files.Length);
                }
            }

            public Ixsalin.Core.IIxsalinDirectory Directory4
            {
                get
                {
                    return this.directory;
                }
            }

            /// <summary>
            /// Exposure stages with explicit int values; the phase field starts at Idle because
            /// Idle is the zero value.
            /// </summary>
            internal enum ExposurePhase : int
            {
                Idle = 0,
                Exposing = 1,
                Reading = 2,
                Complete = 3
            }
        }
    }

    /// <summary>
    /// Stores a host name and an ICredentialsByHost reference exactly as passed in; null values are
    /// accepted.
    /// </summary>
    public class ProxyCredentials : IPixelFilter
    {
        private string host;
        private System.Net.ICredentialsByHost credentials;

        public ProxyCredentials(string host, System.Net.ICredentialsByHost credentials)
        {
            this.host = host;
            this.credentials = credentials;
        }
    }

    /// <summary>
    /// Immutable account record: id and email are set once in the constructor through private
    /// setters and cannot be changed from outside.
    /// </summary>
    public class AccountInfo : IUser
    {
        private Guid id;
        private string email;
        public AccountInfo(Guid id, string email)
        {
            this.Id = id;
            this.Email = email;
        }

        public Guid Id
        {
            get
            {
                return this.id;
            }
            private set
            {
                this.id = value;
            }
        }

        public string Email
        {
            get
            {
                return this.email;
            }
            private set
            {
                this.email = value;
            }
        }
    }

    /// <summary>
    /// The collection is created once in the constructor, and the same instance is returned on
    /// every read of Accounts.
    /// </summary>
    public class AccountRegistry : UpdateNotifier, IUserDirectory, IUpdatable
    {
        private CollectionWrapper<IUser, AccountInfo> accounts;

        public AccountRegistry()
        {
            this.accounts = new CollectionWrapper<IUser, AccountInfo>(null);
        }

        public IItemList<IUser> Accounts
        {
            get
            {
                return this.accounts;
            }
        }
    }

    /// <summary>
    /// Title and description pair fixed at construction; nulls are stored as given.
    /// </summary>
    public class DocumentInfo : IDescribed
    {
        private string title;
        private string description;

        public DocumentInfo(string title, string description)
        {
            this.Title = title;
            this.Description = description;
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            private set
            {
                this.title = value;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            private set
            {
                this.description = value;
            }
        }
    }

    /// <summary>
    /// Stores two actions given at construction and a busy flag that starts false. StateChanged
    /// uses the same compare-and-swap subscription loop as the camera state's events.
    /// </summary>
    public class RepeatableTask : ITriggerable
    {
        private EventHandler stateChanged;
        private bool isBusy;
        private Action primaryAction;
        private Action secondaryAction;

        public RepeatableTask(Action primaryAction, Action secondaryAction)
        {
            this.primaryAction = primaryAction;
            this.secondaryAction = secondaryAction;
            this.isBusy = false;
        }

        public event EventHandler StateChanged
        {
            add
            {
                EventHandler eventHandler = this.stateChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler) Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.stateChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.stateChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler) Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.stateChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Read-only from outside; only code in this class can change isBusy.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }
        }
    }

    /// <summary>
    /// Two sample collections, each constructed with 30, are exposed as IPointCollection. They sit
    /// alongside an average that starts at 0 and a last value that starts absent.
    /// </summary>
    public class ExposureStatistics : UpdateNotifier, IAlignmentStatus
    {
        private SizedMappedSource shortTermSamples;
        private SizedMappedSource longTermSamples;
        private double average;
        private double? lastValue;
        private int sampleCount;

        public ExposureStatistics()
        {
            this.shortTermSamples = new SizedMappedSource(30);
            this.longTermSamples = new SizedMappedSource(30);
            this.average = 0.0;
        }

        public IPointCollection ShortTermSamples
        {
            get
            {
                return this.shortTermSamples;
            }
        }

        public IPointCollection LongTermSamples
        {
            get
            {
                return this.longTermSamples;
            }
        }

        public double Average
        {
            get
            {
                return this.average;
            }
        }

        /// <summary>
        /// Check this before reading LastValue: LastValue returns 0.0 when nothing is recorded,
        /// which cannot be told apart from a real reading of 0.
        /// </summary>
        public bool HasLastValue
        {
            get
            {
                return this.lastValue.HasValue;
            }
        }

        public double LastValue
        {
            get
            {
                if (!this.lastValue.HasValue)
                {
                    return 0.0;
                }
                return this.lastValue.Value;
            }
        }
    }
}
