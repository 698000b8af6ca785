/*
 * Each factory works under its own date-time subdirectory of the app's folder inside the user's
 * MemoryMapping directory. It keeps every file it creates in a list, shuts them all down together,
 * and then deletes that subdirectory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace Ixsalin.Core
{
    /// <summary>
    /// Creates memory mapped files 
    /// - named after the app name, a date-time tag and an increasing counter
    /// </summary>
    public class IxsalinMemoryMappedFileFactory : IIxsalinMemoryMappedFileFactory, IShutdown
    {
        String appName;

        bool persistOnDisk;

        int counter;
        String dateTimeTag;
        String localDir;
        SimpleArray<IxsalinMemoryMappedFile> files;
        public IxsalinMemoryMappedFileFactory(String appName, bool persistOnDisk = true)
        {
            this.appName = appName;
            this.persistOnDisk = persistOnDisk;

            counter = 0;

            String dir = Path.Combine(Tools.GetUserDir("MemoryMapping", false), appName);
            // Counts the running processes that share this process's name. Only when this is the
            // only one is the whole app folder deleted, with anything left in it, since other
            // instances may still be using their own subdirectories.
            int nbProcess = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length;

            if (nbProcess == 1)
                Tools.DeleteDirectoryAndSubDirectories(dir);

            dateTimeTag = Tools.GetDateTimeStringForFile(DateTime.Now);
            localDir = Path.Combine(dir, dateTimeTag);

            files = new SimpleArray<IxsalinMemoryMappedFile>();
        }
        public void Shutdown()
        {
            foreach (IxsalinMemoryMappedFile mmf in files)
                mmf.Shutdown();

            files.Clear();

            Tools.DeleteDirectoryAndSubDirectories(localDir);
        }

        public IIxsalinMemoryMappedFile Create(string fileName)
        {
            Tools.CreateDirectory(localDir, false);
            // counter is pre-incremented, so file names are numbered from 1. Example: appName
            // "Viewer" and fileName "raw" give localDir\Viewer_<tag>_1_raw.mmf on the first call.
            return files.Add(new IxsalinMemoryMappedFile(
                String.Format("{0}\\{1}_{2}_{3}_{4}.mmf", localDir, appName, dateTimeTag, ++counter, fileName), persistOnDisk), true);
        }
    }
}
