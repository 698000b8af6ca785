/*
 * Holds default values for the hidden settings as plain auto-properties, set in the constructor.
 * DemoUseExpSets starts true, as in the live HiddenSettings. ShowGoodBadStarInfo is never assigned
 * and so starts false.
 */
namespace Ixsalin.Core
{
    using App.Imaging;
    using System;
    using System.IO;

    public class HiddenSettingsDetails : SettingsDetailsBase<IHiddenSettingsDetails>, IHiddenSettingsDetails
    {
        private IxsalinDirectory demoCamDirectory;
        private IxsalinDirectory rawDataDirectory;
        
        public HiddenSettingsDetails()
        {
            this.ShowHiddenSettings = false;
            this.ShowStats = false;

            this.AutoSaveRawData = false;
            
            this.DemoSaveRaw = false;
            this.DemoUseExpSets = true;
            this.DemoUseStackSets = false;
            this.DemoIgnoreExpTime = false;

            this.ShowPixelValue = false;

            this.CameraColourMode = CameraColourMode.CameraDefault;

            // The two directories are separate IxsalinDirectory objects built from the same path
            // under the user's application-data folder, so each can change without touching the
            // other's object.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ixsalin Cameras", "Ixsalin Talon");
            this.demoCamDirectory = new IxsalinDirectory(path);
            this.rawDataDirectory = new IxsalinDirectory(path);
        }

        public bool ShowHiddenSettings
        {
            get;
            set;
        }

        public bool ShowStats
        {
            get;
            set;
        }

        public IIxsalinDirectory DemoCamDir
        {
            get
            {
                return this.demoCamDirectory;
            }
        }

        public bool AutoSaveRawData
        {
            get;
            set;
        }

        public IIxsalinDirectory RawDataDir
        {
            get
            {
                return this.rawDataDirectory;
            }
        }

        public bool DemoSaveRaw
        {
            get;
            set;
        }

        public bool DemoUseExpSets
        {
            get;
            set;
        }

        public bool DemoUseStackSets
        {
            get;
            set;
        }

        public bool DemoIgnoreExpTime
        {
            get;
            set;
        }

        public bool ShowGoodBadStarInfo
        {
            get;
            set;
        }

        public bool ShowPixelValue
        {
            get;
            set;
        }

        public CameraColourMode CameraColourMode
        {
            get;
            set;
        }
    }
}
