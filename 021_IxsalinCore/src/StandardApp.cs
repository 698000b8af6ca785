using System;
using System.IO;

namespace Ixsalin.Core
{
    /// <summary>
    /// The base of the suite's applications: their name, kind and folders, their memory-mapped
    /// file factory, and the crash reports written to their error folder.
    /// </summary>
    public class StandardApp : BaseTimeListener, IStandardApp
    {
        protected StandardApp(string appName, IxsalinApplicationType appType, ITimingHelper timing, Company company = Company.Ixsalin)
            : base(timing)
        {
            // Company.None names no company: the process keeps its own, and so its folders.
            if (company != Company.None)
                Tools.Company = company;
            AppName = Path.GetFileName(appName);
            AppType = appType;
            Version = Tools.GetApplicationVersionDescription();
            DataDir = Tools.GetDataDir(appName);
            SettingsDir = Path.Combine(DataDir, "Settings");
            CrashReporter.Init(Tools.GetErrorDir(appName));
            MemoryMappedFileFactory = AddChild(new IxsalinMemoryMappedFileFactory(appName));
        }

        public string GetAppVersionDescription()
        {
            return Version;
        }

        public string AppName { get; private set; }

        public IxsalinApplicationType AppType { get; private set; }

        public string Version { get; private set; }

        public string DataDir { get; private set; }

        public string SettingsDir { get; private set; }

        public IIxsalinMemoryMappedFileFactory MemoryMappedFileFactory { get; private set; }
    }
}
