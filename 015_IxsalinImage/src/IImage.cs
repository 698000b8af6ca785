/*
 * An image with a type and details. It supports a per-pixel description, clone, crop, a saturation
 * flag, unified stats, and saving to a path or a stream.
 */
using System;
using Ixsalin.Core;
using System.IO;

namespace Ixsalin.Image
{
	public interface IImage
	{
		ImageType Type { get; }
		IImageDetails Details { get; }
		string GetPixelDescription(int x, int y);
		IImage Clone();
		IStats GetUniStats();
		bool IsSaturated { get; }

		/// <summary>
		/// Defaults to FIT format with is8Bit false; the buffer argument supplies a memory-mapped
		/// file for the save.
		/// </summary>
		void Save(string path, IIxsalinMemoryMappedFile buffer, ImageSaveType saveType = ImageSaveType.FIT, bool is8Bit = false);
		void Save(Stream outStream, IIxsalinMemoryMappedFile buffer, ImageSaveType saveType = ImageSaveType.FIT, bool is8Bit = false);
		void Save(string path, ImageSaveType saveType);
		IImage Crop(int x, int y, int width, int height);
	}
}
