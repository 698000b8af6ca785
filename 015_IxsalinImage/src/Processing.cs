/*
 * Turns each raw 16-bit camera image into a processed image using native filters. Every setting
 * and the raw image are listened to, and any change reruns OnProcess from a fresh clone of the raw
 * image, so results never stack on earlier output. OnProcess applies, in order and only where
 * enabled, dark frame subtraction, hot pixel removal, the median, Gaussian and variance filters,
 * and inversion, then publishes the result in ProcessedImage. The dark frame comes from a RAW or
 * FITS file or from a copy of the current raw image. Settings are read from XML at construction
 * and written on shutdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixsalin.Core;
using System.IO;
using System.Runtime.InteropServices;

namespace Ixsalin.Image
{
    public class Processing : BaseListener
    {
        #region imports
        /// <summary>
        /// Native routines in IxsalinProcessing.dll, called with cdecl on 16-bit pixel buffers
        /// passed as raw pointers with width and height. Subtraction and hot pixel removal change
        /// processed in place, while the three filters read from pixels and write into processed.
        /// </summary>
        [DllImport("IxsalinProcessing.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int IxsalinDarkSubtraction(UInt16* processed, UInt16* dark, UInt32 width, UInt32 height, UInt32 offset);

        [DllImport("IxsalinProcessing.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int IxsalinRemoveHotPixels(UInt16* processed, HotPixelSensitivity hps, UInt32 width, UInt32 height);

        [DllImport("IxsalinProcessing.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int IxsalinMedianFilter(UInt16* pixels, UInt16* processed, UInt32 windowSize, UInt32 width, UInt32 height, double numSD);

        [DllImport("IxsalinProcessing.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int IxsalinVarianceFilter(UInt16* pixels, UInt16* processed, UInt32 windowSize, UInt32 width, UInt32 height);

        [DllImport("IxsalinProcessing.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int IxsalinGaussianFilter(UInt16* pixels, UInt16* processed, UInt32 windowSize, UInt32 width, UInt32 height);
        #endregion

        /// <summary>
        /// Settings XML under dataDir/Settings, read by Init and written by Save on shutdown.
        /// </summary>
        string saveFile;
        SmartHandler<bool> canSetCurrentImageAsDarkFrame;

        public Processing(string dataDir, ICamera2 camera, string appName)
        {
            this.appName = appName;
            this.camera = camera;
            saveFile = Path.Combine(dataDir, "Settings", "ProcessingSettings.txt");
            DarkFrameFile = new IxsalinFile();
            darkFrameImage = new SmartHandler<IImage>();
            processedImage = new SmartHandler<IImage>();
            rawImage = new SmartHandler<IImage>();
            HPS = new SmartHandler<HotPixelSensitivity>();
            DoDarkSubtraction = new SmartHandler<bool>(false);
            DarkFrameOffset = SmartRangeInt.CreateLinear(0, 4000, 20, 10);
            DoHotPixelRemoval = new SmartHandler<bool>(false);
            LoadDarkFrame = new SmartAction(OnLoadDarkFrame);
            canClearDarkFrame = new SmartHandler<bool>(false);
            ClearDarkFrame = new SmartAction(OnClearDarkFrame, canClearDarkFrame);
            MedianFilterWindow = SmartRangeInt.CreateLinear(3, 9, 3, 2);
            MedianFilter = new SmartHandler<bool>(false);
            MedianNumSD = SmartRangeDouble.CreateLinear(0, 4, 2, 0.1);
            VarianceFilterWindow = SmartRangeInt.CreateLinear(3, 9, 3, 2);
            VarianceFilter = new SmartHandler<bool>(false);
            GaussianFilterWindow = SmartRangeInt.CreateLinear(3, 9, 3, 2);
            GaussianFilter = new SmartHandler<bool>(false);
            Inverse = new SmartHandler<bool>(false);

            canSetCurrentImageAsDarkFrame = new SmartHandler<bool>(false);
            SetCurrentImageAsDarkFrame = new SmartAction(CopyRawToDark, canSetCurrentImageAsDarkFrame);
            // Each range is listened to through its Value handler; every listener here reruns the
            // whole pipeline.
            AddListen(MedianFilterWindow.Value, OnProcess, false);
            AddListen(MedianNumSD.Value, OnProcess, false);
            AddListen(HPS, OnProcess, false);
            AddListen(VarianceFilterWindow.Value, OnProcess, false);
            AddListen(GaussianFilterWindow.Value, OnProcess, false);
            AddListen(DarkFrameOffset.Value, OnProcess, false);
            AddListen(DoDarkSubtraction, OnProcess, false);
            AddListen(MedianFilter, OnProcess, false);
            AddListen(VarianceFilter, OnProcess, false);
            AddListen(DoHotPixelRemoval, OnProcess, false);
            AddListen(GaussianFilter, OnProcess, false);
            AddListen(Inverse, OnProcess, false);

            AddListen(rawImage, OnProcess, false);
            // A dark frame change goes through OnNewDarkFrame, which also enables ClearDarkFrame
            // before reprocessing.
            AddListen(darkFrameImage, OnNewDarkFrame, false);

            // Loading runs after the listeners are attached; while rawImage is still null,
            // OnProcess returns at once, so nothing is processed yet.
            Init();
        }

        void Init()
        {
            XMLHelper.ReadFromXML(saveFile, this);
        }
        #region Save
        protected override void DoShutdown()
        {
            Save();
        }

        private void Save()
        {
            XMLHelper.SaveToXML(saveFile, this);
        }
        #endregion
        /// <summary>
        /// Accepts RAW or FITS. An extension containing "fit" (.fit or .fits) is read as FITS and
        /// any other as RAW; a null image leaves the current dark frame as it is.
        /// </summary>
        void OnLoadDarkFrame()
        {
            if (IxsalinFileSelector.App.SelectFile(DarkFrameFile, new List<FileType>() { FileType.RAW, FileType.FITS }))
            {
                if (DarkFrameFile.IsValid.Value)
                {
                    try
                    {
                        var fi = new FileInfo(DarkFrameFile.Path.Value);
                        var ext = fi.Extension.ToLower();
                        IImage image;
                        if (ext.Contains("fits") || ext.Contains("fit"))
                        {
                            image = ImageObtainer.Mono.GetImage(DarkFrameFile.Path.Value, FileType.FITS);
                        }
                        else
                        {
                            image = ImageObtainer.Mono.GetImage(DarkFrameFile.Path.Value, FileType.RAW);
                        }
                        if (image != null)
                            darkFrameImage.Value = image;
                    }
                    catch (FileFormatException e)
                    {
                        // A format error is reported with its own message and not passed on.
                        IxsalinMessageBox.ShowMessage("Error Loading Dark Frame", e.Message);
                    }
                    catch
                    {
                        // Any other failure is reported and then rethrown to the caller.
                        IxsalinMessageBox.ShowMessage("Error Loading Dark Frame", "There was an issue loading the file specified.\nPlease check the file is formatted correctly and try again.");
                        throw;
                    }
                }
            }
        }

        void OnNewDarkFrame()
        {
            canClearDarkFrame.Value = true;
            OnProcess();
        }

        /// <summary>
        /// The null write triggers OnNewDarkFrame, which sets canClearDarkFrame true, so false has
        /// to be written after it to leave ClearDarkFrame disabled.
        /// </summary>
        public void OnClearDarkFrame()
        {
            darkFrameImage.Value = null;
            canClearDarkFrame.Value = false;
        }

        /// <summary>
        /// Setting the raw image reruns processing; from then on the current image may be copied as
        /// the dark frame.
        /// </summary>
        public void UpdateRawImage(IImage rawImage)
        {
            this.rawImage.Value = rawImage;

            canSetCurrentImageAsDarkFrame.Value = true;
        }

        public void CopyRawToDark()
        {
            // Cloned so the dark frame is its own copy of the pixels, not the raw image object.
            darkFrameImage.Value = rawImage.Value.Clone();
        }

        unsafe void OnProcess()
        {
            if (rawImage.Value == null)
                return;
            // Works on a clone, so the raw image stays untouched and each run starts from it
            // again.
            IImage image = rawImage.Value.Clone();
            try
            {
                if (DoDarkSubtraction.Value && darkFrameImage.Value != null)
                {
                    // A dark frame with other dimensions is not subtracted; a message is shown and
                    // the later steps still run on the unsubtracted image.
                    if (darkFrameImage.Value.Width() != rawImage.Value.Width() || darkFrameImage.Value.Height() != rawImage.Value.Height())
                        IxsalinMessageBox.ShowMessage("Dark frame size error", "The dark frame loaded does not have the same dimensions as the image to be processed.\nPlease check the dimensions and try again.");
                    else
                    {
                        // Each pixel pointer lasts only for its using block, so none is held past
                        // the native call.
                        using (var uspImage = image.GetMainPixelList().CreatePixelPointer())
                        using (var uspDark = darkFrameImage.Value.GetMainPixelList().CreatePixelPointer())
                        {
                            IxsalinDarkSubtraction(uspImage.Pointer, uspDark.Pointer, (uint)(rawImage.Value.Width()), (uint)(rawImage.Value.Height()), (uint)(DarkFrameOffset.Value.Value));
                        }
                    }
                }

                if (DoHotPixelRemoval.Value)
                {
                    using (var uspImage = image.GetMainPixelList().CreatePixelPointer())
                    {
                        IxsalinRemoveHotPixels(uspImage.Pointer, this.HPS.Value, (uint)(rawImage.Value.Width()), (uint)(rawImage.Value.Height()));
                    }
                }

                if (MedianFilter.Value)
                {
                    // The filter reads from a clone of the current image and writes into the image
                    // itself, so each filter sees the output of the steps before it. For example,
                    // the Gaussian filter works on the median result when both are on.
                    using (var uspOriginal = image.Clone().GetMainPixelList().CreatePixelPointer())
                    using (var uspProcessed = image.GetMainPixelList().CreatePixelPointer())
                    {
                        IxsalinMedianFilter(uspOriginal.Pointer, uspProcessed.Pointer, (uint)MedianFilterWindow.Value.Value, (uint)rawImage.Value.Width(), (uint)rawImage.Value.Height(), MedianNumSD.Value.Value);
                    }
                }

                if (GaussianFilter.Value)
                {
                    using (var uspOriginal = image.Clone().GetMainPixelList().CreatePixelPointer())
                    using (var uspProcessed = image.GetMainPixelList().CreatePixelPointer())
                    {
                        IxsalinGaussianFilter(uspOriginal.Pointer, uspProcessed.Pointer, (uint)GaussianFilterWindow.Value.Value, (uint)rawImage.Value.Width(), (uint)rawImage.Value.Height());
                    }
                }

                if (VarianceFilter.Value)
                {
                    using (var uspOriginal = image.Clone().GetMainPixelList().CreatePixelPointer())
                    using (var uspProcessed = image.GetMainPixelList().CreatePixelPointer())
                    {
                        IxsalinVarianceFilter(uspOriginal.Pointer, uspProcessed.Pointer, (uint)VarianceFilterWindow.Value.Value, (uint)rawImage.Value.Width(), (uint)rawImage.Value.Height());
                    }
                }
            }
            catch (DllNotFoundException)
            {
                // A missing dll or entry point is reported; steps finished before the failure are
                // kept, and inversion and publishing still follow.
                IxsalinMessageBox.ShowMessage("Processing Error", "There was a problem with finding " + "IxsalinProcessing.dll" + " please make sure it is located in either the current folder next to " +appName+ ".exe or:\n\tC:\\Windows\\System32\n\t");
            }
            catch (EntryPointNotFoundException)
            {
                IxsalinMessageBox.ShowMessage("Processing Error", "There was a problem with finding the correct functions in " + "IxsalinProcessing.dll" + " please make sure yyou have the most up to date version of the dll installed. It will be located in either the current folder next to " + appName + ".exe or:\n\tC:\\Windows\\System32\n\t");
            }
            // Inversion runs in managed code: each pixel becomes max minus its value. Max is 65535
            // by default, 4095 when the camera offers PadData and it is off, and 16383 in Stretch
            // HDR mode. For example, with 4095 a pixel of 1000 becomes 3095.
            if (Inverse.Value)
            {
                ushort maxPixelValue = 65535;//16bit * 1
                if (camera.CameraSpecificOptions.PadData.HasOption.Value && camera.CameraSpecificOptions.PadData.Value.Value == false)
                    maxPixelValue = 4095;//12bit * 1
                else if (camera.CameraSpecificOptions.HDRMode.HasOption.Value && camera.CameraSpecificOptions.HDRMode.Value.Value == CameraSpecificOptionsHDRMode.Stretch)
                    maxPixelValue = 16383;//12bit * 4
                using (var usp = image.GetMainPixelList().CreatePixelPointer())
                {
                    // Treats the main pixel list as one ushort per pixel, width times height in
                    // all.
                    for (int i = 0; i < image.Width() * image.Height(); ++i)
                        usp.Pointer[i] = (ushort)(maxPixelValue - usp.Pointer[i]);
                }
            }
            // Published on every run that gets past the null check, even after an error, and only
            // after inversion.
            processedImage.Value = image;
        }

        #region properties
        public ISmartAction LoadDarkFrame { get; private set; }
        public IIxsalinFile DarkFrameFile { get; private set; }
        public ISmartAction ClearDarkFrame { get; private set; }
        SmartHandler<IImage> darkFrameImage;
        public ISetableSmartHandler<IImage> DarkFrameImage
        {
            get { return darkFrameImage; }
        }
        SmartHandler<IImage> processedImage;
        public ISmartHandler<IImage> ProcessedImage
        {
            get { return processedImage; }
        }

        public ISetableSmartHandler<bool> DoDarkSubtraction { get; private set; }
        public ISmartRangeInt DarkFrameOffset { get; private set; }

        public ISetableSmartHandler<bool> DoHotPixelRemoval { get; private set; }
        public ISetableSmartHandler<HotPixelSensitivity> HPS { get; private set; }

        public ISmartRangeInt MedianFilterWindow { get; private set; }
        public ISetableSmartHandler<bool> MedianFilter { get; private set; }
        public ISmartRangeDouble MedianNumSD { get; private set; }

        public ISmartRangeInt VarianceFilterWindow { get; private set; }
        public ISetableSmartHandler<bool> VarianceFilter { get; private set; }

        public ISmartRangeInt GaussianFilterWindow { get; private set; }
        public ISetableSmartHandler<bool> GaussianFilter { get; private set; }

        public ISetableSmartHandler<bool> Inverse { get; private set; }

        public ISmartAction SetCurrentImageAsDarkFrame { get; private set; }
        #endregion

        #region properties
        /// <summary>
        /// Listened to in the constructor; UpdateRawImage is the public way to change it.
        /// </summary>
        SmartHandler<IImage> rawImage;
        SmartHandler<bool> canClearDarkFrame;
        #endregion

        /// <summary>
        /// Read only by inversion, to pick the maximum pixel value from the camera's options.
        /// </summary>
        ICamera2 camera;
        /// <summary>
        /// Used only to name the executable in the dll error messages.
        /// </summary>
        string appName;
    }
}
