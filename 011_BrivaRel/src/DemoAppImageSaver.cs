/*
 * Lets the user save the latest raw, dark and processed images to files they pick, and keeps the
 * chosen locations between runs. The constructor builds three save actions and default TIFF paths
 * under the user's Pictures folder, then reads stored settings from saveFile, and DoShutdown
 * writes them back. The Update methods swap in newer images. Each action checks its image for
 * null, then hands it to the shared Save, which picks a writer from the chosen file's extension.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Ixsalin.Core;
using Ixsalin.Image;

namespace BrivaRel
{
    public class DemoAppImageSaver : BaseListener, IDemoAppImageSaver
    {
        private string saveFile;
        private IImage rawImage;
        private IImage darkImage;
        private IImage processedImage;

        public DemoAppImageSaver(string dataDir, IImage rawImage, IImage darkImage, IImage processedImage)
        {
            // Settings live in a Settings subfolder of dataDir, and the same path is used both for
            // the read in Init and for the write in Save.
            this.saveFile = Path.Combine(dataDir, "Settings", "DemoAppImageSaver.txt");
            this.rawImage = rawImage;
            this.darkImage = darkImage;
            this.processedImage = processedImage;
            SaveRaw = new SmartAction(OnSaveRaw);
            SaveDark = new SmartAction(OnSaveDark);
            SaveProcessed = new SmartAction(OnSaveProcessed);
            RawFile = new IxsalinFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Raw.tiff"));
            DarkFile = new IxsalinFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Dark.tiff"));
            ProcessedFile = new IxsalinFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Processed.tiff"));
            // Runs last, so the actions and the default file objects already exist when the stored
            // XML is read into this instance.
            Init();
        }

        private void Init()
        {
            XMLHelper.ReadFromXML<DemoAppImageSaver>(saveFile, this);
        }

        protected override void DoShutdown()
        {
            Save();
        }

        private void Save()
        {
            XMLHelper.SaveToXML<DemoAppImageSaver>(saveFile, this);
        }

        public void UpdateRawImage(IImage rawImage)
        {
            this.rawImage = rawImage;
        }

        public void UpdateDarkImage(IImage darkImage)
        {
            this.darkImage = darkImage;
        }

        public void UpdateProcessedImage(IImage processedImage)
        {
            this.processedImage = processedImage;
        }

        private void Save(IIxsalinFile file, IImage image)
        {
            // Nothing is written unless the file dialog returns true, and the path read after it
            // comes from the same file object, so the user's choice is reused for the next save.
            if (IxsalinFileSelector.App.SelectSaveFile(file, new List<FileType> { FileType.IMAGE, FileType.FITS}))
            {
                FileInfo f = new FileInfo(file.Path.Value);
                // The extension is lower-cased, so "Raw.FITS" gives ".fits". Both ".fits" and
                // ".fit" contain "fit" and take the stream branch, while ".tiff" or any other
                // extension takes the path-based save.
                string extension = f.Extension.ToLower();
                if(extension.Contains("fits") || extension.Contains("fit"))
                {
                    // FITS output goes through a FileStream opened with FileMode.Create, which
                    // replaces any existing file, and is written as 16-bit FITS; the other branch
                    // writes a 16-bit TIFF.
                    image.Save(new FileStream(file.Path.Value, FileMode.Create), null, ImageSaveType.FIT, false);
                } else
                {
                    image.Save(file.Path.Value, ImageSaveType.TIFF);
                }
            }
        }

        private void OnSaveRaw()
        {
            // A null image shows a message and returns, so Save never receives a null image; the
            // dark and processed actions follow the same pattern with their own messages.
            if (rawImage == null)
            {
                IxsalinMessageBox.ShowMessage("Image Saver Error", "An image has not been taken/loaded. Please take or load an image before trying to save it.");
                return;
            }
            Save(RawFile, rawImage);
        }

        private void OnSaveDark()
        {
            if (darkImage == null)
            {
                IxsalinMessageBox.ShowMessage("Image Saver Error", "A dark has not been taken/loaded. Please take or load an image before trying to save it.");
                return;
            }
            Save(DarkFile, darkImage);
        }

        private void OnSaveProcessed()
        {
            if (processedImage == null)
            {
                IxsalinMessageBox.ShowMessage("Image Saver Error", "A processed image has not been created, please take an image before trying to save a processed version.");
                return;
            }
            Save(ProcessedFile, processedImage);
        }

        //Commands
        public ISmartAction SaveRaw { get; private set; }
        public ISmartAction SaveDark { get; private set; }
        public ISmartAction SaveProcessed { get; private set; }
        public IIxsalinFile RawFile { get; private set; }
        public IIxsalinFile DarkFile { get; private set; }
        public IIxsalinFile ProcessedFile { get; private set; }
    }
}
