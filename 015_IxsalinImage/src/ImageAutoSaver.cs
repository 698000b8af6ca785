/*
 * Saves camera images to disk automatically and exposes its settings and visibility flags to a
 * settings editor. For ordinary exposures, each ImageGenerated event writes one file named from
 * FileName plus an incrementing FileNumber. When the camera's exposure speed is 2, the case that
 * sets showFastMode, saving is instead handed to FastModeStreamWriter, which is started when
 * imaging switches on. Several settings are the stream writer's own handlers, and its State drives
 * the state label and the progress flags. A repeating timer callback publishes the process working
 * set. ImageAutoSaverVM binds all of this to a SettingsEditor, tying each field's visibility to
 * one of the Show flags.
 */
using System;
using System.Collections.Generic;
using Ixsalin.Core;
using System.IO;
using System.Diagnostics;
using Ixsalin.Core.Control;
using System.Linq.Expressions;

namespace Ixsalin.Image
{
    public class ImageAutoSaver : BaseTimeListener, IImageAutoSaver
    {
        /// <summary>
        /// Gates OnImageGenerated: while this is false, ordinary exposures are not saved.
        /// </summary>
        private SmartHandler<bool> fileNameIsValid;
        private SmartHandler<bool> showFastMode;
        private SmartHandler<bool> showMode;
        private SmartHandler<bool> showRefreshScreenRate;
        private SmartHandler<bool> showAutoSaveOptions;
        private SmartHandler<bool> showDecodeProgress;
        private SmartHandler<bool> showStreamProgress;

        private SmartHandler<string> memoryUsage;
        private SmartHandler<string> state;
        private SmartHandler<string> timeRemaining;

        /// <summary>
        /// Number appended to SER file names. It starts at 0 and only grows within this instance,
        /// skipping past numbers whose files already exist.
        /// </summary>
        private int serNum;

        private string settingsDir;
        private string tempFilename;

        private Process proc;
        private Stopwatch swMemoryUpdate;
        private ICamera2 camera;
        private FastModeStreamWriter fmsw;
        private Stopwatch sw = new Stopwatch();
        private Stopwatch updateFPS = new Stopwatch();

        public ImageAutoSaver(ITimingHelper timing, ICamera2 camera, string settingsDir, string appName, FastModeStreamWriter fmsw)
            : base(timing)
        {
            this.settingsDir = settingsDir;
            // Both the settings directory and an appName folder under My Pictures are created up
            // front; that folder becomes the default save location.
            Tools.CreateDirectory(settingsDir, false);
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), appName);
            Tools.CreateDirectory(folder, false);

            AutoSave = new SmartToggle(() => { }, "Auto Save", () => { }, "Stop Auto Save");
            Folder = new IxsalinDirectory(folder);
            FileName = new SmartHandler<string>("Image");
            FileNumber = SmartRangeInt.CreateLinear(1, int.MaxValue, 1, 1);
            AppendType = new SmartHandler<FileNumberAppendType>(FileNumberAppendType.RightPadded);
            fileNameIsValid = new SmartHandler<bool>(true);
            memoryUsage = new SmartHandler<string>("0 MB");
            state = new SmartHandler<string>("Idle");
            timeRemaining = new SmartHandler<string>(string.Empty);
            SingleFileType = new SmartHandler<ImageSaveType>(ImageSaveType.TIFF);

            this.fmsw = fmsw;
            // These properties are the stream writer's handlers rather than copies of them, so
            // edits made through this object go straight to the writer.
            DrawingMode = fmsw.DrawingMode;
            RefreshScreenRate = fmsw.DrawEvery;
            Mode = fmsw.Mode;
            StreamProgress = fmsw.StreamProgress;
            DecodeProgress = fmsw.DecodeProgress;
            CancelDecode = fmsw.CancelDecode;
            SizeLimitGB = fmsw.SizeLimit;
            FileType = fmsw.FileType;

            AddSaveFile(Path.Combine(settingsDir, "ImageAutoSaver.txt"), true);
            showStreamProgress = new SmartHandler<bool>(false);
            showDecodeProgress = new SmartHandler<bool>(false);
            showRefreshScreenRate = new SmartHandler<bool>(fmsw.DrawingMode.Value == FastModeDrawingMode.DrawEvery);
            // showAutoSaveOptions and showFastMode start as opposites based on the current
            // exposure speed. The listener below keeps them opposite whenever the speed changes.
            showAutoSaveOptions = new SmartHandler<bool>(camera.CameraSpecificOptions.ExposureSpeed.Value.Value != 2);
            showMode = new SmartHandler<bool>(false);

            AddListen(camera.ImageGenerated, OnImageGenerated);
            AddListen(FileName, CheckValidFileName, true);
            showFastMode = new SmartHandler<bool>(camera.CameraSpecificOptions.ExposureSpeed.Value.Value == 2);
            AddListen(camera.CameraSpecificOptions.ExposureSpeed.Value, () =>
            {
                if (camera.CameraSpecificOptions.ExposureSpeed.Value.Value == 2)
                {
                    showFastMode.Value = true;
                    showAutoSaveOptions.Value = false;
                }
                else
                {
                    showFastMode.Value = false;
                    showAutoSaveOptions.Value = true;
                }
            });
            // When imaging stops, both stopwatches are reset.
            AddListen(camera.StartStopImage.IsOn, () =>
            {
                if (!camera.StartStopImage.IsOn.Value)
                {
                    sw.Reset();
                    updateFPS.Reset();
                }
            });

            this.camera = camera;
            proc = Process.GetCurrentProcess();
            swMemoryUpdate = Stopwatch.StartNew();

            // These listeners recompute showMode whenever one of its three inputs changes. The
            // direct call afterwards gives it a correct value before any change has happened.
            AddListen(showFastMode, UpdateShowMode, false);
            AddListen(showDecodeProgress, UpdateShowMode, false);
            AddListen(showStreamProgress, UpdateShowMode, false);
            UpdateShowMode();
            AddListen(fmsw.DrawingMode, () =>
            {
                this.showRefreshScreenRate.Value = fmsw.DrawingMode.Value == FastModeDrawingMode.DrawEvery;
            });

            AddListen(fmsw.State, OnUpdateState);
            AddListen(camera.StartStopImage.IsOn, OnStartStopImage);

            // UpdateMemoryUsage runs on the timing helper's repeat cycle.
            AddRepeat(UpdateMemoryUsage, "ImageAutoSaver-Cycle");
           
        }

        /// <summary>
        /// The fast-mode settings are shown only while no progress bar is visible. For example,
        /// during streaming showStreamProgress is true, so showMode becomes false and those
        /// settings are hidden.
        /// </summary>
        private void UpdateShowMode()
        {
            showMode.Value = showFastMode.Value && !showDecodeProgress.Value && !showStreamProgress.Value;
        }

        /// <summary>
        /// Starts the stream writer only when imaging has just been switched on, AutoSave is on and
        /// the exposure speed is 2. TIFF and FIT pass FileName as the base name unchanged. SER
        /// needs a unique numbered name, searched for in the loop below.
        /// </summary>
        private void OnStartStopImage()
        {
            if (camera.StartStopImage.IsOn.Value && AutoSave.IsOn.Value && camera.CameraSpecificOptions.ExposureSpeed.Value.Value == 2)
            {
                if (tempFilename != FileName.Value)
                {
                    tempFilename = FileName.Value;
                }

                switch (fmsw.FileType.Value)
                {
                    case FastModeStreamWriterFileType.TIFF:
                    case FastModeStreamWriterFileType.FIT:
                        fmsw.Start(camera, Folder.Path.Value, FileName.Value);
                        break;
                    case FastModeStreamWriterFileType.SER:
                        {
                            // The first free number is found from existing .ser files. For
                            // example, with FileName "Image" and Image0.ser and Image1.ser
                            // present, serNum reaches 2, the writer is started with "Image2", and
                            // serNum is left at 3.
                            string file = Path.Combine(Folder.Path.Value, string.Format("{0}{1}.ser", FileName.Value, serNum));
                            while (File.Exists(file))
                            {
                                ++serNum;
                                file = Path.Combine(Folder.Path.Value, string.Format("{0}{1}.ser", FileName.Value, serNum));
                            }
                            fmsw.Start(camera, Folder.Path.Value, string.Format("{0}{1}", FileName.Value, serNum));
                            ++serNum;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Outside exposure speed 2 this does nothing. Within it, each writer state sets the label
        /// and decides which progress bar is visible; the refresh-rate field is hidden while
        /// streaming or decoding.
        /// </summary>
        private void OnUpdateState()
        {
            if (camera.CameraSpecificOptions.ExposureSpeed.Value.Value == 2)
            {
                switch (fmsw.State.Value)
                {
                    case FastModeTempFileWriterState.Idle:
                        state.Value = "Idle";
                        showStreamProgress.Value = false;
                        showDecodeProgress.Value = false;
                        showRefreshScreenRate.Value = fmsw.DrawingMode.Value == FastModeDrawingMode.DrawEvery;
                        break;
                    case FastModeTempFileWriterState.Streaming:
                        state.Value = "Streaming...";
                        showDecodeProgress.Value = false;
                        showStreamProgress.Value = true;
                        showRefreshScreenRate.Value = false;
                        break;
                    case FastModeTempFileWriterState.Decoding:
                        state.Value = "Decoding...";
                        showDecodeProgress.Value = true;
                        showStreamProgress.Value = false;
                        showRefreshScreenRate.Value = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Process values are cached until Refresh is called, so the working set read here changes
        /// at most about once a second, even though this runs every cycle. Dividing by 1e6 gives
        /// decimal megabytes: 123,456,789 bytes shows as "123.46 MB".
        /// </summary>
        private void UpdateMemoryUsage()
        {
            if (swMemoryUpdate.ElapsedMilliseconds > 1000)
            {
                swMemoryUpdate.Restart();
                proc.Refresh();
            }
            long usage = proc.WorkingSet64;
            double mb = usage / 1e6;
            memoryUsage.Value = string.Format("{0:0.00} MB", mb);
        }

        /// <summary>
        /// For speed 2 no single files are written here, because the stream writer saves those
        /// frames.
        /// </summary>
        private void OnImageGenerated(IRawImage rawImage)
        {
            if (!AutoSave.IsOn.Value) { return; } // no autosave = search no further
            if (!fileNameIsValid.Value) { return; } // without valid file name, cannot save

            if (camera.CameraSpecificOptions.ExposureSpeed.Value.Value != 2) // any exposure other than fast mode
            {
                IImage image = rawImage.CreateImage(HotPixelRemoversMono.None, null);
                string filename = FileName.Value;
                // With FileName "Image" and FileNumber 7, the results are "7_Image" for Left,
                // "0007_Image" for LeftPadded, "Image_7" for Right and "Image_0007" for
                // RightPadded. Padding never truncates, so 12345 stays 12345.
                switch (AppendType.Value)
                {
                    case FileNumberAppendType.Left:
                        filename = string.Format("{0}_{1}", FileNumber.Value.Value, FileName.Value);
                        break;
                    case FileNumberAppendType.LeftPadded:
                        filename = string.Format("{0:0000}_{1}", FileNumber.Value.Value, FileName.Value);
                        break;
                    case FileNumberAppendType.Right:
                        filename = string.Format("{0}_{1}", FileName.Value, FileNumber.Value.Value);
                        break;
                    case FileNumberAppendType.RightPadded:
                        filename = string.Format("{0}_{1:0000}", FileName.Value, FileNumber.Value.Value);
                        break;
                }

                // FIT is saved through SaveFITS with a ".fit" extension. Other types use their
                // lowercased enum name as the extension, so TIFF becomes ".tiff".
                switch (SingleFileType.Value)
                {
                    case ImageSaveType.FIT:
                        image.SaveFITS(Path.Combine(Folder.Path.Value, filename + ".fit"));
                        break;
                    default:
                        image.Save(Path.Combine(Folder.Path.Value, filename + "." + SingleFileType.Value.ToString().ToLower()), SingleFileType.Value);
                        break;
                }
                // The number advances only after the save call returns, so a save that throws
                // leaves it unchanged.
                FileNumber.Value.Value += 1;
            }
        }

        /// <summary>
        /// A name is invalid if it is empty or contains characters that are not allowed in file
        /// names. Otherwise a probe file with the current extension is created and then deleted in
        /// the save folder, and any exception marks the name invalid.
        /// </summary>
        private void CheckValidFileName()
        {
            string fn = FileName.Value;
            if (string.IsNullOrEmpty(fn))
            {
                fileNameIsValid.Value = false;
                return;
            }
            if (fn.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                fileNameIsValid.Value = false;
                return;
            }

            string path = Path.Combine(Folder.Path.Value, fn + "." + SingleFileType.Value.ToString().ToLower());
            bool valid = true;
            try
            {
                Tools.CreateFile(path, false);
                Tools.DeleteFile(path);
            }
            catch (Exception)
            {
                valid = false;
            }
            
            fileNameIsValid.Value = valid;
        }

        public ISmartToggle AutoSave { get; private set; }
        public IIxsalinDirectory Folder { get; private set; }
        public ISetableSmartHandler<string> FileName { get; private set; }
        public ISmartRangeInt FileNumber { get; private set; }
        public ISetableSmartHandler<FileNumberAppendType> AppendType { get; private set; }
        public ISmartHandler<bool> FileNameIsValid { get { return fileNameIsValid; } }
        public ISetableSmartHandler<ImageSaveType> SingleFileType { get; private set; }
        public ISetableSmartHandler<FastModeStreamWriterFileType> FileType { get; private set; }
        public ISetableSmartHandler<FastModeStreamWriterMode> Mode { get; private set; }
        public ISetableSmartHandler<FastModeDrawingMode> DrawingMode { get; private set; }
        public ISmartRangeDouble RefreshScreenRate { get; private set; }
        public ISmartRangeDouble SizeLimitGB { get; private set; }
        public ISmartHandler<string> MemoryUsage { get { return memoryUsage; } }
        public ISmartHandler<double> FPS { get { return camera.FastModeFPS; } }
        public ISmartHandler<string> State { get { return state; } }
        public ISmartHandler<string> TimeRemaining { get { return timeRemaining; } }
        public ISmartHandler<bool> ShowFastMode { get { return showFastMode; } }
        public ISmartHandler<bool> ShowMode { get { return showMode; } }
        public ISmartHandler<bool> ShowRefreshScreenRate { get { return showRefreshScreenRate; } }
        public ISmartHandler<bool> ShowAutoSaveOptions { get { return showAutoSaveOptions; } }
        public ISmartHandler<bool> ShowStreamProgress { get { return showStreamProgress; } }
        public ISmartHandler<bool> ShowDecodeProgress { get { return showDecodeProgress; } }
        public IProgress StreamProgress { get; private set; }
        public IProgress DecodeProgress { get; private set; }
        public ISmartAction CancelDecode { get; private set; }
            
    }

    /// <summary>
    /// Adapts an IImageAutoSaver for display. Each setting's visibility is bound to one of the
    /// saver's Show flags, and change notifications are raised when its progress and validity
    /// handlers change.
    /// </summary>
    public class ImageAutoSaverVM : VMBaseCore
    {
        private IImageAutoSaver imageSaver;

        public ImageAutoSaverVM(IImageAutoSaver imageSaver, bool includeAutoSave) : base (null)
        {
            this.imageSaver = imageSaver;
            Settings = new SettingsEditor(imageSaver, true, GetTooltips());
            Settings.SetRangeControlDisplayType("SizeLimitGB", RangeControlValueDisplayType.ThreeDecimalPlaces);
            Settings.SetVisibilityFunction("AppendType", imageSaver.ShowAutoSaveOptions);
            Settings.SetVisibilityFunction("FileNumber", imageSaver.ShowAutoSaveOptions);
            Settings.SetVisibilityFunction("MemoryUsage", imageSaver.ShowFastMode);
            Settings.SetVisibilityFunction("State", imageSaver.ShowFastMode);
            Settings.SetVisibilityFunction("FPS", imageSaver.ShowFastMode);
            Settings.SetVisibilityFunction("SingleFileType", imageSaver.ShowAutoSaveOptions);
            Settings.SetVisibilityFunction("FileType", imageSaver.ShowMode);
            Settings.SetVisibilityFunction("Mode", imageSaver.ShowMode);
            Settings.SetVisibilityFunction("SizeLimitGB", imageSaver.ShowMode);
            Settings.SetVisibilityFunction("DrawingMode", imageSaver.ShowMode);
            Settings.SetVisibilityFunction("RefreshScreenRate", imageSaver.ShowRefreshScreenRate);
            Settings.SetVisibilityFunction("Progress", imageSaver.ShowStreamProgress);
            Settings.SetVisibilityFunction("TimeRemaining", imageSaver.ShowStreamProgress);

            // AddFireChange ties each underlying handler to the property named in the expression,
            // so a bound view refreshes when the handler changes.
            AddFireChange(imageSaver.ShowStreamProgress, () => StreamProgressVisible);
            AddFireChange(imageSaver.ShowDecodeProgress, () => DecodeProgressVisible);
            AddFireChange(imageSaver.StreamProgress.ProgressPercent, () => StreamProgress);
            AddFireChange(imageSaver.DecodeProgress.ProgressPercent, () => DecodeProgress);
            AddFireChange(imageSaver.FileNameIsValid, () => FileNameIsValid);

            // When requested, a separate bool item is added whose changes switch the saver's
            // AutoSave toggle on or off.
            if (includeAutoSave)
            {
                SmartHandler<bool> autoSave = new SmartHandler<bool>();
                AddListen(autoSave, OnAutoSaveChanged);
                Settings.AddBoolItem("AutoSave", "Auto Save", autoSave);
            }
        }

        /// <summary>
        /// Tooltip entries are keyed by the same property names that the SettingsEditor uses.
        /// </summary>
        private Dictionary<string, string> GetTooltips()
        {
            Dictionary<string, string> tooltips = new System.Collections.Generic.Dictionary<string, string>();
            tooltips["AppendType"] = "Determines where the incremental file number is appended with a preceding or trailing underscore.\n" +
                "Padded options append a maximum 3 leading 0's";
            tooltips["Mode"] = "Determines how the fast mode images will be written to disk.\n" +
                "WriteDirectly: Write directly to the file(s).\n" + 
                "\tThis is the slowest mode and will have the most impact on FPS\n" +
                "WriteToBIN: Write raw image data to a single temporary bin file, on completion the data is then processed into the destination file(s).\n" +
                "\tThis is the middle mode and will have middling impact on FPS\n" +
                "WriteToRAM: Write raw image data into RAM, on completion the data is then processed into the destination file(s).\n" +
                "\tThis is the fastest mode and will have the least impact on FPS.";

            return tooltips;
        }

        private void OnAutoSaveChanged(bool autoSave)
        {
            if (autoSave)
            {
                imageSaver.AutoSave.DoOn();
            }
            else
            {
                imageSaver.AutoSave.DoOff();
            }
        }

        public SettingsEditor Settings { get; private set; }
        public ISmartAction CancelDecode { get { return imageSaver.CancelDecode; } }
        /// <summary>
        /// The cast to int drops the fraction, so 99.9 percent is shown as 99.
        /// </summary>
        public int StreamProgress { get { return (int)imageSaver.StreamProgress.ProgressPercent.Value; } }
        public int DecodeProgress { get { return (int)imageSaver.DecodeProgress.ProgressPercent.Value; } }
        public bool StreamProgressVisible { get { return imageSaver.ShowStreamProgress.Value; } }
        public bool DecodeProgressVisible { get { return imageSaver.ShowDecodeProgress.Value; } }
        public bool FileNameIsValid { get { return imageSaver.FileNameIsValid.Value; } }
    }
}
