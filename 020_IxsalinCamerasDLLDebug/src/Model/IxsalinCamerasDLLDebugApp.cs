/*
 * Holds the debug setting as a toggle and keeps it in step with a tab-separated text file. The
 * constructor builds the toggle, then creates the file when it is absent or otherwise applies any
 * stored value, and only then hooks OnSave to the toggle's IsOn. OnSave rewrites the file in the
 * same name-tab-value form that the constructor reads.
 */
using System;
using System.IO;
using Ixsalin.Core;

namespace IxsalinCamerasDLLDebug.Model
{
    /// <summary>
    /// Interface definition for <see cref="IxsalinCamerasDLLDebugApp"/>
    /// </summary>
    public interface IIxsalinCamerasDLLDebugApp
    {
        /// <summary>
        /// Gets the toggle that indicates whether DLL will write debug messages to file.
        /// </summary>
        /// <value>
        /// The allow debug toggle.
        /// </value>
        ISmartToggle AllowDebugToggle { get; }
    }

    /// <summary>
    /// Application logic for Ixsalin Cameras DLL App.
    /// </summary>
    public class IxsalinCamerasDLLDebugApp : BaseListener, IIxsalinCamerasDLLDebugApp
    {
        #region Private constants

        private const string XML_AllowDebug = "AllowDebug";

        #endregion

        #region Private fields

        private string settingsFile;

        private SmartToggle allowDebug;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="IxsalinCamerasDLLDebugApp"/> class.
        /// </summary>
        public IxsalinCamerasDLLDebugApp()
        {
            allowDebug = new SmartToggle(SmartAction.DoNothing, "Allow Debug", SmartAction.DoNothing, "Stop Debug");

            this.settingsFile = Path.Combine(Tools.GetLocalAppDataDir("IxsalinCamerasDLL", false), "DebugSettings.txt");
            if (!File.Exists(this.settingsFile))
            {
                // A new file holds no value, so the toggle keeps the state it was built with.
                Tools.CreateFile(this.settingsFile, false, null);
            }
            else
            {
                using (StreamReader reader = new StreamReader(this.settingsFile))
                {
                    while (!reader.EndOfStream)
                    {
                        string line = reader.ReadLine();

                        // Get the name and the value out of each line
                        string[] splitLine = line.Split('\t');
                        // Only lines with exactly two tab-separated fields count:
                        // "AllowDebug\tTrue" gives name AllowDebug and value True, while a line
                        // with a third field is skipped.
                        if (splitLine.Length != 2)
                            continue;     // Avoid any odd lines
                        string name = splitLine[0];
                        string value = splitLine[1];

                        bool allowDebugBool;
                        // Unknown names or unparsable values leave the toggle unchanged; if
                        // several AllowDebug lines are valid, the last one wins.
                        if (name == XML_AllowDebug && bool.TryParse(value, out allowDebugBool))
                        {
                            allowDebug.SetIsOn(allowDebugBool);
                        }
                    }
                }
            }

            // Hooked only after the loading step, once any stored value has been applied.
            base.AddListen(allowDebug.IsOn, OnSave, false);
        }

        /// <summary>
        /// Called when [save].
        /// </summary>
        private void OnSave()
        {
            // Passing false overwrites rather than appends, so after a save the file holds just
            // one setting line.
            using (StreamWriter writer = new StreamWriter(this.settingsFile, false))
            {
                writer.WriteLine(String.Format("{0}\t{1}", XML_AllowDebug, allowDebug.IsOn.Value));
            }
        }

        /// <summary>
        /// Gets the toggle that indicates whether DLL will write debug messages to file.
        /// </summary>
        /// <value>
        /// The allow debug toggle.
        /// </value>
        public ISmartToggle AllowDebugToggle
        {
            // Returns the same toggle instance that OnSave is hooked to.
            get { return allowDebug; }
        }
    }
}
