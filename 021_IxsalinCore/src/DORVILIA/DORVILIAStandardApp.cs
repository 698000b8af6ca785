/*
 * Sets up the shared application environment: it records the company on Tools and derives the
 * name, version, data, user, settings and performance folders from the given application path. It
 * also starts crash reporting and, when recording is switched on, writes performance snapshots to
 * a file named for the start time. The constructor subscribes to Performance.App so that
 * OnPerformanceUpdated runs on each update. Subclasses may call InitDebug to start debug
 * reporting.
 */
#region Using Directives

using System;
using System.IO;

#endregion

namespace Ixsalin.Core.DORVILIA
{
    public class DORVILIAStandardApp : BaseTimeListener, IStandardApp
    {
        #region Fields

        private string performanceFile;

        #endregion

        #region Constructor

        public DORVILIAStandardApp(string appName, ITimingHelper timing, Company company = Company.DORVILIA)
            : base(timing)
        {
            Tools.Company = company;
            this.AppName = Path.GetFileName(appName);
            this.Version = Tools.GetApplicationVersionDescription();
            this.DataDir = Tools.GetDataDir(appName);
            this.UserDir = Tools.GetUserDir(appName);
            this.SettingsDir = Path.Combine(DataDir, "Settings");
            this.PerformanceDir = Path.Combine(DataDir, "Performance");
            // The file name is fixed once at construction, so every snapshot in this run goes to
            // the same file.
            this.performanceFile = Path.Combine(PerformanceDir, String.Format(@"{0}.txt", Tools.GetDateTimeStringForFile(DateTime.Now)));
            this.RecordPerformance = new SmartHandler<bool>(false);
            CrashReporter.Init(Tools.GetErrorDir(appName));
            this.AddListen(Performance.App, OnPerformanceUpdated, false);
        }

        private void OnPerformanceUpdated()
        {
            // RecordPerformance starts false, so nothing is written until a caller sets it.
            if (!RecordPerformance.Value)
                return;
            // The folder is created just before each save, so it only exists once recording has
            // happened.
            Tools.CreateDirectory(PerformanceDir, false);
            Performance.App.SaveCurrent(performanceFile);
        }

        public string GetAppVersionDescription()
        {
            return Version;
        }

        protected void InitDebug()
        {
            DebugReporter.Init(Tools.GetDebugDir(AppName));
        }

        #endregion

        #region Properties

        public string AppName { get; private set; }

        public string Version { get; private set; }

        public string DataDir { get; private set; }

        public string UserDir { get; private set; }

        public string SettingsDir { get; private set; }

        public string PerformanceDir { get; private set; }

        public ISetableSmartHandler<bool> RecordPerformance { get; private set; }

        #endregion
    }
}
