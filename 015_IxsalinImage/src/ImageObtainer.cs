/*
 * Turns an image file into an IImage, either mono or colour. ImageObtainer holds one shared static
 * instance of each kind, so every ImageLoader with the same colour setting reuses the same object,
 * including the colour obtainer's Debayer. In the single-argument GetImage overloads, a failed
 * FITS read returns null rather than throwing.
 */
using System;

using Ixsalin.Core;

namespace Ixsalin.Image {
	public class ImageObtainer {
		public static IImageObtainer Mono {
			get {
				return mono;
			}
		}

		public static IImageObtainer Colour {
			get {
				return colour;
			}
		}

		static MonoImageObtainer mono = new MonoImageObtainer();
		static ColourImageObtainer colour = new ColourImageObtainer();
	}

	public class MonoImageObtainer : IImageObtainer {


		public IImage GetImage(string file) {
			IMonoImage image;
			// Hot pixels are removed with the walking-grid remover as part of the read.
			bool pixelsRead = FITSParser.TryReadFitsFileMono(file, out image, HotPixelRemoversMono.WalkingGrid, 1.0);
			if (!pixelsRead) {
				return null;
			}

			return image;
		}

		/// <summary>
		/// Dispatches on the file type. Unlike the overload above, the FITS path applies no
		/// hot-pixel removal and ignores the parser's return value, returning whatever the parser
		/// left in image. TIFF, IMAGE and RAW files go through the converter, with its exceptions
		/// rethrown. FileType.Any throws NotSupportedException, and any unlisted type returns null.
		/// </summary>
		public IImage GetImage(string file, FileType fileType) {
			IMonoImage image = null;
			switch (fileType) {
				case FileType.FITS:
					FITSParser.TryReadFitsFileMono(file, out image, null, 1.0);
					break;
				case FileType.TIFF:
				case FileType.IMAGE:
				case FileType.RAW:
					try {
						image = TiffToIImageConverter.ConvertMono(file);
					} catch {
						throw;
					}
					break;
				case FileType.Any:
					throw new NotSupportedException();
				default:
					break;
			}
			return image;
		}
	}

	public class ColourImageObtainer : IImageObtainer {

		Debayer debayer;
		HotPixelRemoverColourPreDebayerStandard hotPixelRemover;

		public ColourImageObtainer() {
			this.debayer = new Debayer(null);
			this.hotPixelRemover = new HotPixelRemoverColourPreDebayerStandard();
		}

		public IImage GetImage(string file) {
			IColourImage image;
			// Debayering happens inside the FITS read, using the Debayer built in the constructor.
			bool pixelsRead = FITSParser.TryReadFitsFileColour(file, out image, this.debayer, 1.0);
			if (!pixelsRead) {
				return null;
			}

			return image;
		}

		/// <summary>
		/// Colour images can only be read through the single-argument overload; this overload
		/// always throws.
		/// </summary>
		public IImage GetImage(string file, FileType fileType) {
			throw new NotSupportedException();
		}
	}
}
