/*
 * Shows Windows Forms folder, open and save dialogs and writes the chosen path back into the
 * caller's observable path holder, which stays unchanged if the dialog is cancelled.
 * FileTypeFilterWPF turns each image type into a dialog filter entry, and the list overloads join
 * several entries with '|' into one filter string. Dialogs start from the current path where
 * possible, and the overloads that return bool report whether a path was accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Ixsalin.Core;
namespace Ixsalin.WPF
{
    public static class FileTypeFilterWPF
    {
        /// <summary>
        /// Returns a description and pattern pair for the dialog Filter property; any type not
        /// listed falls back to the TIFF entry.
        /// </summary>
        public static string Get(FileType fileType)
        {
            switch (fileType)
            {
                case FileType.FITS:
                    return "FITS (*.fits, *.fit) | *.fits;*.fit";
                case FileType.TIFF:
                    return "TIFF (*.tiff, *.tif)|*.tiff;*.tif";
                case FileType.PNG:
                    return "PNG (*.png)|*.png";
                case FileType.JPEG:
                    return "JPEG (*.jpg, *.jpeg) | *.jpg;*.jpeg";
            }
            return "TIFF (*.tiff, *.tif)|*.tiff;*.tif";
        }
    }
    public class IxsalinFileSelectorWPF : IIxsalinFileSelector
    {
        private static IIxsalinFileSelector app = new IxsalinFileSelectorWPF();
        public static IIxsalinFileSelector App { get { return app; } }

        #region IIxsalinFileSelector Members
        public void SelectDirectory(IIxsalinDirectory directory)
        {
            string oldDir = directory.Path.Value;
            using FolderBrowserDialog dialog = new FolderBrowserDialog();

            // A stored folder that no longer exists is not passed to the dialog, which then opens
            // at its own default location.
            if (Directory.Exists(oldDir))
            {
                dialog.SelectedPath = oldDir;
            }

            if (dialog.ShowDialog() == DialogResult.OK)
            {          
                directory.Path.Value = dialog.SelectedPath;          
            }
        }

        public void SelectFile(IIxsalinFile file)
        {
            string oldPath = file.Path.Value;
            using OpenFileDialog dialog = new OpenFileDialog();
            // The whole stored path is passed as FileName, so the dialog opens with the previous
            // file preselected.
            dialog.FileName = oldPath;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
              
                file.Path.Value = dialog.FileName;


            }
        }
        public bool SelectFile(IIxsalinFile file, FileType fileType)
        {
            string oldPath = file.Path.Value;
            using OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = FileTypeFilterWPF.Get(fileType);
            dialog.FileName = oldPath;
            if (dialog.ShowDialog() == DialogResult.OK)
            {

                file.Path.Value = dialog.FileName;
                return true;

            }
            return false;
        }

        /// <summary>
        /// Each type's entry is appended with a '|' between entries but not after the last one; for
        /// example, [PNG, Tiff] gives 'PNG (*.png)|*.png|TIFF (*.tiff, *.tif)|*.tiff;*.tif'. An
        /// empty list leaves the filter empty.
        /// </summary>
        public bool SelectFile(IIxsalinFile file, List<FileType> fileType)
        {
            string oldPath = file.Path.Value;
            using OpenFileDialog dialog = new OpenFileDialog();
            string filter = "";
            for (int i = 0; i < fileType.Count; i++)
            {
                filter += FileTypeFilterWPF.Get(fileType[i]);
                if ((i + 1) != fileType.Count)
                {
                    filter += "|";
                }
            }

            dialog.Filter = filter;
            dialog.FileName = oldPath;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                file.Path.Value = dialog.FileName;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Writes the chosen path into a plain string handler instead of a file object. filterIndex
        /// selects the filter shown first and is counted from 1 by the dialog. Only the base name
        /// of fileName is prefilled, so its folder and extension are dropped.
        /// </summary>
        public bool SelectFile(ISetableSmartHandler<string> file, string initDir, string fileName, string filter, int filterIndex)
        {

            using SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = filter;
            dialog.FilterIndex = filterIndex;
            dialog.InitialDirectory = initDir;
            dialog.FileName = Path.GetFileNameWithoutExtension(fileName);
            if (dialog.ShowDialog() == DialogResult.OK)
            {

                file.Value = dialog.FileName;
                return true;

            }
            return false;
        }
        /// <summary>
        /// Opens in the folder of the current path with its name, minus the extension, prefilled;
        /// the full path chosen in the dialog replaces the stored one.
        /// </summary>
        public bool SelectSaveFile(IIxsalinFile file)
        {

            using SaveFileDialog dialog = new SaveFileDialog();
            dialog.InitialDirectory = Path.GetDirectoryName(file.Path.Value);
            dialog.FileName = Path.GetFileNameWithoutExtension(file.Path.Value);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
             
                file.Path.Value = dialog.FileName;
                return true;

            }
            return false;
        }
        public bool SelectSaveFile(IIxsalinFile file, FileType fileType)
        {

            using SaveFileDialog dialog = new SaveFileDialog();
            dialog.InitialDirectory = Path.GetDirectoryName(file.Path.Value);
            // Unlike the overload above, the extension is kept in the prefilled name.
            dialog.FileName = Path.GetFileName(file.Path.Value);
            dialog.Filter = FileTypeFilterWPF.Get(fileType);
            dialog.DefaultExt = "*.tiff";
            if (dialog.ShowDialog() == DialogResult.OK)
            {

                file.Path.Value = dialog.FileName;
                return true;

            }
            return false;
        }

        /// <summary>
        /// Builds its filter the same way as the list overload of SelectFile, then applies the same
        /// accept-or-leave rule as the other save overloads.
        /// </summary>
        public bool SelectSaveFile(IIxsalinFile file, List<FileType> fileType)
        {

            using SaveFileDialog dialog = new SaveFileDialog();
            dialog.InitialDirectory = Path.GetDirectoryName(file.Path.Value);
            dialog.FileName = Path.GetFileName(file.Path.Value);

            string filter = "";
            for (int i = 0; i < fileType.Count; i++)
            {
                filter += FileTypeFilterWPF.Get(fileType[i]);
                if ((i + 1) != fileType.Count)
                {
                    filter += "|";
                }
            }
            dialog.Filter = filter;
            dialog.DefaultExt = "*.tiff";
            if (dialog.ShowDialog() == DialogResult.OK)
            {

                file.Path.Value = dialog.FileName;
                return true;
            }
            return false;
        }

        #endregion
    }
}
