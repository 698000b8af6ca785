/*
 * Static helpers that list directory entries; the two GetFiles overloads forward straight to
 * Directory.GetFiles.
 */
using System;
using System.IO;
using System.Linq;

namespace Ixsalin.Core
{
    public static class IxsalinDirectoryHelper
    {
        public static string[] GetFiles(string dir)
        {
            return Directory.GetFiles(dir);
        }
        public static string[] GetFiles(string dir, String pattern)
        {
            return Directory.GetFiles(dir, pattern);
        }
        /// <summary>
        /// GetFileSystemInfos also matches sub-directories, so their paths are returned too.
        /// Entries are sorted by Name, and their full paths are returned in that order.
        /// </summary>
        public static string[] GetFilesByName(string dir, String pattern)
        {
            DirectoryInfo d = new DirectoryInfo(dir);
            FileSystemInfo[] info = d.GetFileSystemInfos(pattern);
            var s = info.OrderBy(f => f.Name);
            String[] fileNames = new String[info.Count()];
            int index = 0;
            foreach (FileSystemInfo file in s)
                fileNames[index++] = file.FullName;// add each file name to data object
            return fileNames;
        }
    }
}
