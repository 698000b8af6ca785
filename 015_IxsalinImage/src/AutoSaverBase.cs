/*
 * Saves images automatically when IsAutoSave is on and the root directory is valid. SaveImage
 * writes each frame as a FITS file named from a prefix and a timestamp into the root directory.
 * SaveDetails then lets a subclass write matching settings files into the Settings subdirectory
 * with that same timestamp. It does nothing until the root path has been updated (which sets
 * settingsDir) and an image has been saved (which sets timeString).
 */
using System;
using System.IO;
using Ixsalin.Core;
namespace Ixsalin.Image {

    public class AutoSaverBase : IAutoSaverEditor, IAutoSaver {

        private IxsalinDirectory rootDirectory;

        /// <summary>
        /// currentDir is taken from the root path at each save. settingsDir is set on each
        /// root-path update.
        /// </summary>
        private string currentDir;
        private string settingsDir;

        /// <summary>
        /// Timestamp of the last saved image, shared so that SaveDetails can name its files to
        /// match.
        /// </summary>
        private string timeString;
        private IFITSSettings fitsSettings;
        
        public AutoSaverBase() {
            IsAutoSave = new SmartHandler<bool>(false);
            this.rootDirectory = new IxsalinDirectory();
            // Every change of root path creates the Settings subdirectory again and updates
            // settingsDir.
            rootDirectory.Path.Updated += new SimpleHandler(OnRootDirectoryUpdated);
        }

        public void SetFITSSettings(IFITSSettings fitsSettings) {
            this.fitsSettings = fitsSettings;
        }

        public void SaveImage(IImageDetails details, IPixelList rawPixels, bool? isColour) {
            if (!CanAutoSave) {
                return;
            }
            // The time is taken before the timed save begins, so the file name reflects the call
            // time.
            DateTime when = DateTime.Now;
            currentDir = rootDirectory.Path.Value;
            Performance.App.TimeAction(IxsalinImagePerformanceSections.AutoSaverSaveFITS, delegate() {

                FITSHeader h = new FITSHeader(details, isColour, false);

                timeString = Tools.GetDateTimeStringForFile(when);
                string prefix = "Image";
                // The prefix defaults to "Image" and is replaced only when settings are set and
                // UseFilePrefix is on.
                if ((fitsSettings != null) && fitsSettings.UseFilePrefix.Value) {
                    prefix = fitsSettings.FilePrefix.Value;
                }
                string fileName = string.Format("{0} {1}.fit", prefix, timeString);
                FITSParser.SaveFitsFile(Path.Combine(currentDir, fileName), h, rawPixels, false);
            });

        }

        public void SaveDetails() {
            if (!CanAutoSave) {
                return;
            }
            if (string.IsNullOrEmpty(settingsDir)) {
                return;
            }
            if (string.IsNullOrEmpty(timeString)) {
                return;
            }
            
            DoSaveDetails(settingsDir, timeString);
        }

        /// <summary>
        /// Hook for subclasses; the base writes nothing.
        /// </summary>
        protected virtual void DoSaveDetails(string dir, string timeString) {
        }

        private bool CanAutoSave {
           get { return IsAutoSave.Value && rootDirectory.IsValid.Value; }
        }
        
        private void OnRootDirectoryUpdated() {
            rootDirectory.CreateSubDirectory("Settings", out settingsDir);
        }

        public ISetableSmartHandler<bool> IsAutoSave { get; private set; }
        public IIxsalinDirectory Directory { get { return this.rootDirectory; } }

    }
}
