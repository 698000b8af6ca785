/*
 * Exposes rarely shown options, most of which keep no state here but forward to other objects: the
 * performance timers, the auto-saver, the camera manager's status and control.ccg. Three flags are
 * local fields updated through the base UpdateStruct helper. Construction writes to the camera
 * manager's status, so the camera list must already have a usable Status when this class is built.
 */
namespace Ixsalin.Core
{
    using App.Imaging;
    using System.IO;
    using System.Runtime.CompilerServices;

    public class HiddenSettings : SettingsBase<IHiddenSettingsDetails>, IHiddenSettings, IHiddenSettingsDetails, ISettings
    {
        private bool showHiddenSettings;
        private ICameraManager cameraList;
        private SaverBase autoSaver;
        private ICameraController control;
        private bool showGoodBadStarInfo;
        private bool showPixelValue;

        public HiddenSettings(ICameraManager cameraList, ICameraController control, SaverBase autoSaver)
        {
            this.cameraList = cameraList;
            this.control = control;
            this.autoSaver = autoSaver;

            this.showHiddenSettings = false;

            
            
            this.showGoodBadStarInfo = false;
            this.showPixelValue = false;

            // This assignment writes IsAutoExposure on the camera list's status, so it must come
            // after cameraList is stored.
            this.DemoUseExpSets = true;
        }
        
        
        public bool ShowHiddenSettings
        {
            get
            {
                return this.showHiddenSettings;
            }
            set
            {
                bool changed = UpdateStruct<bool>(ref this.showHiddenSettings, value, null);
            }
        }

        /// <summary>
        /// Backed by the process-wide PerformanceTimers instance, so changing it affects every user
        /// of those timers.
        /// </summary>
        public bool ShowStats
        {
            get
            {
                return PerformanceTimers.Instance.IsRunning;
            }
            set
            {
                PerformanceTimers.Instance.IsRunning = value;
            }
        }

        public IIxsalinDirectory DemoCamDir
        {
            get
            {
                return this.cameraList.Status.Directory;
            }
        }

        /// <summary>
        /// Reads and writes the auto-saver's IsConnected, so it reflects that saver's state rather
        /// than a stored flag.
        /// </summary>
        public bool AutoSaveRawData
        {
            get
            {
                return this.autoSaver.IsConnected;
            }
            set
            {
                this.autoSaver.IsConnected = value;
            }
        }

        public IIxsalinDirectory RawDataDir
        {
            get
            {
                return this.autoSaver.Directory;
            }
        }

        /// <summary>
        /// The Demo properties map onto status flags with different names: DemoSaveRaw uses
        /// IsCoolingEnabled, DemoUseExpSets uses IsAutoExposure, DemoUseStackSets uses IsLogging
        /// and DemoIgnoreExpTime uses IsDarkFrame.
        /// </summary>
        public bool DemoSaveRaw
        {
            get
            {
                return this.cameraList.Status.IsCoolingEnabled;
            }
            set
            {
                this.cameraList.Status.IsCoolingEnabled = value;
            }
        }

        public bool DemoUseExpSets
        {
            get
            {
                return this.cameraList.Status.IsAutoExposure;
            }
            set
            {
                this.cameraList.Status.IsAutoExposure = value;
            }
        }

        public bool DemoUseStackSets
        {
            get
            {
                return this.cameraList.Status.IsLogging;
            }
            set
            {
                this.cameraList.Status.IsLogging = value;
            }
        }

        public bool DemoIgnoreExpTime
        {
            get
            {
                return this.cameraList.Status.IsDarkFrame;
            }
            set
            {
                this.cameraList.Status.IsDarkFrame = value;
            }
        }

        public bool ShowGoodBadStarInfo
        {
            get
            {
                return this.showGoodBadStarInfo;
            }
            set
            {
                bool changed = UpdateStruct<bool>(ref this.showGoodBadStarInfo, value, null);
            }
        }

        public bool ShowPixelValue
        {
            get
            {
                return this.showPixelValue;
            }
            set
            {
                bool changed = UpdateStruct<bool>(ref this.showPixelValue, value, null);
            }
        }

        
        /// <summary>
        /// Reads the mode from control.ccg but writes through the camera list twice: once keyed by
        /// control.ccg.SerialNumber and once to the shared status.
        /// </summary>
        public CameraColourMode CameraColourMode
        {
            get
            {
                return this.control.ccg.ColourMode;
            }
            set
            {
                this.cameraList.SetColourMode(this.control.ccg.SerialNumber, value);
                this.cameraList.Status.SetColourMode(value);
            }
        }


    }
}
