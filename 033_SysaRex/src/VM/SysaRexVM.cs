/*
 * Presents the camera app to the WPF view. Commands and the cooling toggle are taken straight from
 * the app, and the settings are wrapped in editor view models. The bad-column list is kept as
 * newline-separated text: a change in the camera's column list rewrites that text, and the
 * SetColumns action parses the text back and writes it to the camera.
 */
using System.Windows;
using System.Windows.Controls;
using System.Text;


using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;

using SysaRex.Model;

namespace SysaRex.VM
{
    public class SysaRexVM : CameraAppWPFVM
    {
        ISysaRexApp app;

        string badColumns;

        public SysaRexVM(ITimingHelper timing,
            ISysaRexApp app)
            : base(timing, app, null, false)
        {
            this.app = app;

            settingsVM = new ColumnRepairAppSettingsVM(app.Settings);
            coolerSettingsVM = new CoolerSettingsVM(app.CoolerSettings);

            TakeImage = app.TakeImage;
            SetColumns = new SmartAction(OnSetColumns);
            CoolingToggle = app.ActiveCamera.CoolingControl.OnOffSwitch;
            badColumns = string.Empty;

            // fire VM changes
            AddListen(app.ColumnRepair.Columns, OnColumnsUpdated, false);
            // A change in the camera's connection state or FixColumns handler is announced again
            // for ConnectedText and FixColumns.
            AddFireChange(app.ActiveCamera.Connection.IsConnected, () => ConnectedText);
            AddFireChange(app.ColumnRepair.FixColumns, () => FixColumns);
        }

        private ColumnRepairAppSettingsVM settingsVM;
        private CoolerSettingsVM coolerSettingsVM;


        /// <summary>
        /// Rebuilds the text with one column per line, so columns 12 and 40 give "12", newline,
        /// "40", newline, and an empty list gives an empty string.
        /// </summary>
        private void OnColumnsUpdated()
        {
            StringBuilder sb = new StringBuilder();
            foreach (int col in app.ColumnRepair.Columns.Value)
            {
                sb.AppendLine(col.ToString());
            }

            UpdateString(ref badColumns, sb.ToString(), "BadColumns");
        }

        private void OnSetColumns()
        {
            DebugReporter.WriteMessage("OnSetColumns - Start");
            SimpleArray<int> cols = new SimpleArray<int>();
            // Split() with no arguments cuts at any whitespace, so "12\n40 abc" yields 12 and 40.
            // Blank pieces and non-numbers are dropped without notice, and duplicates and order
            // are kept.
            string[] vals = badColumns.Split();
            foreach (string val in vals)
            {
                int col;
                if (int.TryParse(val, out col))
                {
                    cols.Add(col);
                }
            }

            DebugReporter.WriteMessage("OnSetColumns - StartApp");
            app.ColumnRepair.Columns.Value = cols;
            DebugReporter.WriteMessage("OnSetColumns - EndApp");
        }


        public ISmartAction TakeImage { get; private set; }

        public ISmartAction SetColumns { get; private set; }

        public ISmartToggle CoolingToggle { get; private set; }

        public IImageControlSettings ImageControlSettings
        {
            get { return app.ImageControlSettings; }
        }

        public ColumnRepairAppSettingsVM Settings
        {
            get { return settingsVM; }
        }

        public CoolerSettingsVM CoolerSettings
        {
            get { return coolerSettingsVM; }
        }

        public IZoomLevelControl ZoomLevelControl
        {
            get { return app.ZoomLevelControl; }
        }

        public bool FixColumns
        {
            get { return this.app.ColumnRepair.FixColumns.Value; }
            set { this.app.ColumnRepair.FixColumns.Value = value; }
        }

        /// <summary>
        /// The setter stores the typed text without raising a change, and the text reaches the
        /// camera only when SetColumns runs.
        /// </summary>
        public string BadColumns
        {
            get { return this.badColumns; }
            set { this.badColumns = value; }
        }
    }
}
