/*
 * Wraps a directory path in a settable handler and keeps an isValid flag that follows it: each
 * time the Path listener runs, AssertIsValid checks the directory and creates it when it is
 * missing. The listing and sub-directory methods read that flag and return empty results when it
 * is false, without touching the disk. Edit passes this object to the file selector installed in
 * IxsalinFileSelector.
 */
using System;
using System.IO;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class IxsalinDirectory: PropertySettableBase<IIxsalinDirectory>, IIxsalinDirectory
    {
        SmartHandler<bool> isValid;

        public IxsalinDirectory()
            : this(string.Empty)
        {
        }
        public IxsalinDirectory(String path)
        {
            Path = new SmartHandler<String>(path);

            isValid = new SmartHandler<bool>(false);

            Edit = new SmartAction(OnEdit);

            AddListen(Path, AssertIsValid);
        }

        /// <summary>
        /// Setting a non-empty Path therefore creates the directory on disk if it does not exist.
        /// If creation fails, the error is logged to CrashReporter and isValid is left false
        /// instead of the exception being thrown.
        /// </summary>
        private void AssertIsValid()
        {
            String path = Path.Value;
            if (!String.IsNullOrEmpty(path))
            {
                if (Directory.Exists(path))
                    isValid.Value = true;
                else
                {
                    try
                    {
                        Tools.CreateDirectory(path);
                        isValid.Value = true;
                    }
                    catch (Exception ex)
                    {
                        isValid.Value = false;
                        CrashReporter.WriteException("IxsalinDirectory", ex);
                    }
                }
            }
            else
                isValid.Value = false;
        }
        /// <summary>
        /// isValid reflects the last path check, not the present state of the disk; it is not
        /// re-evaluated here.
        /// </summary>
        public string[] GetFiles()
        {
            if (!isValid.Value)
                return new string[] { };

            return Directory.GetFiles(Path.Value);
        }

        public string[] GetFiles(String pattern)
        {
            if (!isValid.Value)
                return new string[] { };

            return Directory.GetFiles(Path.Value, pattern);
        }

        public string[] GetDirectories()
        {
            if (!isValid.Value)
                return new string[] { };

            return Directory.GetDirectories(Path.Value);
        }
        public String GetSubDirectoryWithDateTimeNow(String name, bool createDir = false)
        {
            return GetSubDirectoryWithDateTime(name, DateTime.Now, createDir);
        }
        public String GetSubDirectoryWithDateTime(String name, DateTime dateTime, bool createDir = false)
        {
            if (isValid.Value)
            {
                // Tools.GetDirectoryName builds the full sub-directory path from the base path,
                // the name and the time. The directory is created only when createDir is true.
                String dir = Tools.GetDirectoryName(Path.Value, name, dateTime);
                if (createDir)
                    Tools.CreateDirectory(dir);

                return dir;
            }

            return String.Empty;
        }
        /// <summary>
        /// System.IO.Path is written in full because the Path property hides the class name here.
        /// Unlike the other methods, this one does not check isValid. Example on Windows: a Path of
        /// C:\data with ("a", "b") gives C:\data\a\b.
        /// </summary>
        public String CombineWith(params string[] paths)
        {
            String toInsert = System.IO.Path.Combine(paths);
            return System.IO.Path.Combine(Path.Value, toInsert);

        }
        public bool CreateSubDirectory(String name, out String dir)
        {
            if (!isValid.Value)
            {
                dir = String.Empty;
                return false;
            }

            dir = System.IO.Path.Combine(Path.Value, name);
            Tools.CreateDirectory(dir);
            return true;
        }


        public ISmartHandler<bool> IsValid { get { return isValid; } }
        public ISetableSmartHandler<String> Path { get; private set; }
        public ISmartAction Edit { get; private set; }

        public void OnEdit()
        {
            IxsalinFileSelector.App.SelectDirectory(this);
        }
    }
}
