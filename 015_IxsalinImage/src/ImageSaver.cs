/*
 * Saves the current image from the filter pipeline to disk. Its options are held as handlers and
 * stored in Settings/ImageSaver.txt under the data directory. The Save action is enabled only
 * while the pre-filter stream carries an image, which OnPreFilterImage tracks. OnSave optionally
 * shows a file dialog and takes the format from the chosen extension. It then works on the latest
 * pre-filtered image: it crops to the selection, applies the display filters when asked, and
 * writes through a reusable memory-mapped buffer.
 */
using Ixsalin.Core;
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ImageSaver : BaseSimpleUpdatable, IImageSaver
    {
        private string appName;
        private string saveFile;
        private IImageFilter imageFilter;
        private ImageFilterPerformer imageFilterPerformer;
        private IIxsalinMemoryMappedFile fileBuffer;
        private SmartHandler<bool> hasImage;
        public ImageSaver(
            string appName,
            string dataDir,
            IImageFilter imageFilter,
            IIxsalinMemoryMappedFileFactory mmfFactory,
            ImageSaveType defaultIST = ImageSaveType.JPEG,
            ImageSaveTypeFlags defaultISTF = ImageSaveTypeFlags.JPEG,
            ImageSaverMode defaultISM = ImageSaverMode.AsOnScreen)
        {
            this.appName = appName;
            this.imageFilter = imageFilter;
            this.imageFilterPerformer = new ImageFilterPerformer(ImageFilterPerformerMode.CreateImage, mmfFactory, true);

            // Creates the Settings folder when missing; the file path is registered at the end of
            // the constructor, once every handler exists.
            this.saveFile = Tools.CreateDirectoryForFile(Path.Combine(dataDir, "Settings", "ImageSaver.txt"));
            // One memory-mapped buffer is created per saver and reused for every save.
            this.fileBuffer = mmfFactory.Create("SaveFile.mmf");

            // Each FileType change resets FileTypeFilter to just that format through
            // OnFileTypeChange.
            FileType = CreateSmartHandler(defaultIST);
            AddListen(FileType, OnFileTypeChange, false);
            FileTypeFilter = CreateSmartHandler(defaultISTF);

            Mode = CreateSmartHandler(defaultISM);
            // Mode and 8-bit options are tied to FileType with JPEG, PNG and TIFF listed, leaving
            // FIT out; OnSave also skips display filtering for FIT.
            ModeIsAllowed = CreateSmartBoolHandler(FileType, ImageSaveType.JPEG, ImageSaveType.PNG, ImageSaveType.TIFF);
            Is8Bit = CreateSmartHandler(false);
            Is8BitAllowed = CreateSmartBoolHandler(FileType, ImageSaveType.JPEG, ImageSaveType.PNG, ImageSaveType.TIFF);

            FileName = CreateSmartHandler("Image");

            ShowDialog = CreateSmartHandler(true);

            // Both selection corners default to zero, which OnSave reads as no selection.
            SelectionStart = CreateSmartHandler(Point2D.Zero);
            SelectionEnd = CreateSmartHandler(Point2D.Zero);

            OpenFolderInFileExplorer = new SmartAction(true,
                () =>
                {
                    FileExplorer.Open(Path.GetDirectoryName(FileName.Value));
                });

            hasImage = new SmartHandler<bool>(false);
            // Save is enabled by hasImage; OnSave returns false when the dialog is cancelled.
            Save = CreateSmartCancelAction(OnSave, hasImage);


            AddListen(imageFilter.PreFilterImage, OnPreFilterImage);

            AddSaveFile(saveFile, true);
        }
        private void OnPreFilterImage(IPreFilteredImage image)
        {
            hasImage.Value = (image.Image != null);
        }
        /// <summary>
        /// Keeps FileTypeFilter to the single flag for the selected type, so the save dialog lists
        /// only that format. Any other type leaves the filter unchanged.
        /// </summary>
        private void OnFileTypeChange()
        {
            switch (FileType.Value)
            {
                case ImageSaveType.JPEG:
                    FileTypeFilter.Value = ImageSaveTypeFlags.JPEG;
                    break;
                case ImageSaveType.PNG:
                    FileTypeFilter.Value = ImageSaveTypeFlags.PNG;
                    break;
                case ImageSaveType.FIT:
                    FileTypeFilter.Value = ImageSaveTypeFlags.FIT;
                    break;
                case ImageSaveType.TIFF:
                    FileTypeFilter.Value = ImageSaveTypeFlags.TIFF;
                    break;
            }
        }
        /// <summary>
        /// Fallback folder: the user's Pictures folder, then appName, then Images.
        /// </summary>
        private string GetDefaultDir()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), appName, "Images");
        }

        #region ISettings
        /// <summary>
        /// Factory values are fixed here, so a saver built with other defaults for type, filter or
        /// mode resets to JPEG and AsOnScreen.
        /// </summary>
        public void SetToFactorySettings()
        {
            FileType.Value = ImageSaveType.JPEG;
            FileTypeFilter.Value = ImageSaveTypeFlags.JPEG;
            Mode.Value = ImageSaverMode.AsOnScreen;
            Is8Bit.Value = false;
            FileName.Value = "Image";
            ShowDialog.Value = true;
            SelectionStart.Value = Point2D.Zero;
            SelectionEnd.Value = Point2D.Zero;
        }
        #endregion
        #region IImageSaver
        public ISmartAction Save { get; private set; }
        public ISetableSmartHandler<ImageSaveType> FileType { get; private set; }
        public ISetableSmartHandler<ImageSaveTypeFlags> FileTypeFilter { get; private set; }
        public ISetableSmartHandler<ImageSaverMode> Mode { get; private set; }
        public ISmartHandler<bool> ModeIsAllowed { get; private set; }
        public ISetableSmartHandler<bool> Is8Bit { get; private set; }
        public ISmartHandler<bool> Is8BitAllowed { get; private set; }
        public ISetableSmartHandler<string> FileName { get; private set; }
        public ISetableSmartHandler<bool> ShowDialog { get; private set; }
        public ISetableSmartHandler<Point2D> SelectionStart { get; private set; }
        public ISetableSmartHandler<Point2D> SelectionEnd { get; private set; }
        public ISmartAction OpenFolderInFileExplorer { get; private set; }
        #endregion

        #region Save
        /// <summary>
        /// Returns false only when the dialog is shown and cancelled; otherwise it hands the write
        /// to PerformOnLatest and returns true.
        /// </summary>
        private bool OnSave()
        {
            string fileName = FileName.Value;
            if (ShowDialog.Value)
            {
                // The extension for the current FileType is used only to choose which filter entry
                // is preselected.
                string extension = String.Empty;
                switch (FileType.Value)
                {
                    case ImageSaveType.JPEG:
                        extension = ".jpg";
                        break;
                    case ImageSaveType.PNG:
                        extension = ".png";
                        break;
                    case ImageSaveType.FIT:
                        extension = ".fit";
                        break;
                    case ImageSaveType.TIFF:
                        extension = ".tif";
                        break;
                }

                // Each allowed format adds an entry starting with a separator, and the first
                // separator is removed afterwards. indexFilter counts entries from 1: with JPEG
                // and PNG allowed and FileType PNG, PNG is the second entry and indexFilter is 2.
                // If the selected type's entry is absent, the first entry is preselected.
                StringBuilder filter = new StringBuilder();
                int iFilter = 0;
                int indexFilter = 1;
                if ((FileTypeFilter.Value & ImageSaveTypeFlags.JPEG) == ImageSaveTypeFlags.JPEG)
                {
                    filter.Append("|JPEG(*.jpg) | *.jpg");
                    iFilter++;
                    if (extension == ".jpg")
                    {
                        indexFilter = iFilter;
                    }
                }
                if ((FileTypeFilter.Value & ImageSaveTypeFlags.PNG) == ImageSaveTypeFlags.PNG)
                {
                    filter.Append("|PNG (*.png)|*.png");
                    iFilter++;
                    if (extension == ".png")
                    {
                        indexFilter = iFilter;
                    }
                }
                if ((FileTypeFilter.Value & ImageSaveTypeFlags.FIT) == ImageSaveTypeFlags.FIT)
                {
                    filter.Append("|FIT (*.fit)|*.fit");
                    iFilter++;
                    if (extension == ".fit")
                    {
                        indexFilter = iFilter;
                    }
                }
                if ((FileTypeFilter.Value & ImageSaveTypeFlags.TIFF) == ImageSaveTypeFlags.TIFF)
                {
                    filter.Append("|TIFF (*.tif)|*.tif");
                    iFilter++;
                    if (extension == ".tif")
                    {
                        indexFilter = iFilter;
                    }

                }

                // The guard leaves an empty filter empty when no flag is set.
                if (filter.Length > 1)
                {
                    filter.Remove(0, 1);
                }

                // The dialog starts in FileName's folder. It falls back to the default folder when
                // FileName has no folder or its drive root no longer exists. The folder is created
                // before the dialog opens.
                string initialDir = Path.GetDirectoryName(fileName);
                if (String.IsNullOrEmpty(initialDir))
                {
                    initialDir = GetDefaultDir();
                }
                else if (!Directory.Exists(Path.GetPathRoot(initialDir)))
                {
                    initialDir = GetDefaultDir();
                }
               
                Tools.CreateDirectory(initialDir, false);
                // The FileName handler itself is passed to the dialog, and FileName is read again
                // afterwards so a path chosen there is the one saved.
                var result = IxsalinFileSelector.App.SelectFile(FileName, initialDir,
                    Path.GetFileNameWithoutExtension(fileName), 
                    filter.ToString(),
                    indexFilter);

                if (!result)
                {
                    return false;
                }
            }
            fileName = FileName.Value;
            // The target folder is created when missing, whether or not the dialog was shown.
            Tools.CreateDirectory(Path.GetDirectoryName(fileName), false);
            // An extension on the name overrides FileType, and FileType is updated to match. A
            // name ending .png saves as PNG even if JPEG was selected, and an unknown extension
            // saves as FIT.
            var saveType = Path.HasExtension(fileName) ? GetTypeFromExtension(Path.GetExtension(fileName)) : FileType.Value;
            FileType.SetValue(saveType);
            imageFilter.PreFilterImage.PerformOnLatest(preFilterImage =>
                {
                    IImage image = preFilterImage.Image;

                    // Crops only when both corners are non-zero. Coordinates are truncated to ints
                    // and the size is end minus start, so start (10,20) and end (110,70) crop 100
                    // by 50 at (10,20).
                    if (!SelectionStart.Value.Equals(Point2D.Zero))
                    {
                        if (!SelectionEnd.Value.Equals(Point2D.Zero))
                        {
                            Int32 x = (Int32)SelectionStart.Value.X;
                            Int32 y = (Int32)SelectionStart.Value.Y;
                            Int32 width = (Int32)SelectionEnd.Value.X - x;
                            Int32 height = (Int32)SelectionEnd.Value.Y - y;
                            image = image.Crop(x, y, width, height);
                        }
                    }
                    // AsOnScreen applies the current display filters before saving, except for
                    // FIT, which keeps the unfiltered data.
                    if ((Mode.Value == ImageSaverMode.AsOnScreen) && (saveType != ImageSaveType.FIT))
                    {
                        image = imageFilterPerformer.FilterImage(new FilterInfo(image, new ImageFilterDetails(imageFilter.Filters), false)).PostFilter;
                    }
                    // Nothing is written when there is no image or filtering yields none.
                    if (image != null)
                    {
                        image.Save(fileName, fileBuffer, saveType, Is8Bit.Value);
                    }
                });
            return true;
        }
        #endregion
        /// <summary>
        /// Maps an extension case-insensitively, accepting both short and long forms for JPEG and
        /// TIFF. Null, empty and unknown extensions give FIT.
        /// </summary>
        private static ImageSaveType GetTypeFromExtension(string extension)
        {
            switch ((extension ?? String.Empty).ToLowerInvariant())
            {
                case ".fit":
                    return ImageSaveType.FIT;
                case ".png":
                    return ImageSaveType.PNG;
                case ".jpg":
                case ".jpeg":
                    return ImageSaveType.JPEG;
                case ".tif":
                case ".tiff":
                    return ImageSaveType.TIFF;
                default:
                    return ImageSaveType.FIT;
            }
        }
    }
}
