/*
 * Maps an image index to a FITS file on disk and reads that file into an image. ImageLoader pairs
 * a file getter with a mono or colour obtainer, chosen by its constructor flags. The getter is
 * chosen by whether the folder holds the files directly or holds one subfolder per image. GetImage
 * asks the getter for the path and then the obtainer for the pixels, and NmrImage is the getter's
 * count.
 */
using System.IO;

using Ixsalin.Core;

namespace Ixsalin.Image {
	public interface IImageLoader {
		IImage GetImage(int i);
		int NmrImage { get; }
	}

	public class ImageLoader : IImageLoader {

		private ISavedDataFileGetter fileGetter;
		private IImageObtainer imageObtainer;

		public ImageLoader(string dir, bool isSingleDir, bool isColour) {
			if (isSingleDir) {
				this.fileGetter = new SavedDataFileGetterFile(dir);
			} else {
				this.fileGetter = new SavedDataFileGetterDirectory(dir);
			}

			if (isColour) {
				this.imageObtainer = ImageObtainer.Colour;
			} else {
				this.imageObtainer = ImageObtainer.Mono;
			}
		}

		public IImage GetImage(int i) {
			string file = this.fileGetter.GetFile(i);
			return this.imageObtainer.GetImage(file);
		}

		public int NmrImage {
			get { return this.fileGetter.NmrFile; }
		}
	}

	/// <summary>
	/// Lists the *.fit files once, at construction, so files added later are not seen. Indices
	/// follow the order Directory.GetFiles returns, which .NET does not guarantee to be sorted.
	/// </summary>
	public class SavedDataFileGetterFile : ISavedDataFileGetter {

		private string[] files;

		public SavedDataFileGetterFile(string dir) {
			this.files = Directory.GetFiles(dir, "*.fit");
		}

		public string GetFile(int i) {
			return this.files[i];
		}

		public int NmrFile {
			get { return this.files.Length; }
		}
	}

	/// <summary>
	/// Treats each subdirectory as one image and searches that folder only when its index is
	/// requested.
	/// </summary>
	public class SavedDataFileGetterDirectory : ISavedDataFileGetter {

		private string[] dirs;

		public SavedDataFileGetterDirectory(string dir) {
			this.dirs = Directory.GetDirectories(dir);
		}

		/// <summary>
		/// Uses the first Image*.fit match in that folder. A folder with no match yields an empty
		/// path, which ImageLoader still hands to the obtainer.
		/// </summary>
		public string GetFile(int i) {
			string[] files = Directory.GetFiles(this.dirs[i], "Image*.fit");
			if (files.Length != 0) {
				return files[0];
			}

			return string.Empty;
		}

		public int NmrFile {
			get { return this.dirs.Length; }
		}
	}
}
