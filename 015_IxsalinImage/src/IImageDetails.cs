/*
 * Geometry and acquisition details of an image: origin, size, binning, pixel size in microns,
 * exposure time, observation date, Bayer offsets, and optional gain, offset, filter and
 * temperatures.
 */
using System;

namespace Ixsalin.Image
{
	public interface IImageDetails
	{
		int X { get; }
		int Y { get; }
		int Width { get; }
		int Height { get; }
		int XBin { get; }
		int YBin { get; }
		double XPixelMicrons { get; }
		double YPixelMicrons { get; }
		TimeSpan ExposureTime { get; }
		DateTime DateObs { get; }

		int XBayerOffset { get; }
		int YBayerOffset { get; }
		/// <summary>
		/// These nullable members match the nullable fields of IFITSHeader.
		/// </summary>
		ushort? Gain { get; }
		ushort? Offset { get; }
		ushort? Filter { get; }
		double? SetTemp { get; }
		double? CCDTemp { get; }
	}
}
