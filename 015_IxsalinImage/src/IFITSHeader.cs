/*
 * Read-only view of a FITS image header. The keywords named here are typed properties, and every
 * other item is kept in OtherItems.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IFITSHeader
	{
		bool IsSimple { get; }
		int NmrDataBits { get; }
		int NmrAxes { get; }
		int Width {get;}
		int Height { get; }
		int Up { get; }
		double BScale { get; }
		double BZero { get; }
		double XPixSize { get; }
		double YPixSize { get; }
		int XBinning { get; }
		int YBinning { get; }
		double ExposureSecs { get; }
		DateTime DateObs { get; }
		int BayOffX { get; }
		int BayOffY { get; }
		/// <summary>
		/// Gain, offset, filter and the two temperatures are nullable, so a header without them
		/// needs no made-up default.
		/// </summary>
		ushort? Gain { get; }
		ushort? Offset { get; }
		ushort? Filter { get; }

		double? SetTemp { get; }
		double? CCDTemp { get; }
		IArray<IFITSHeaderItemIO> OtherItems { get; }
	}
}
