/*
 * Precomputes, for one known hot pixel, the pixel indices whose values can replace it. The mono
 * set comes from the surrounding 3x3 block. The colour set comes from pixels two rows or columns
 * away, which share the pixel's row and column parity. The position is recovered from the
 * row-major index. A candidate is dropped if it lies outside the image or appears in the supplied
 * hot-pixel list.
 */
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class PermanentHotPixel: IPermanentHotPixel
	{
		public PermanentHotPixel(int iPixel, int width, int height, IArray<int> otherHotPixels)
		{
			this.iPixel = iPixel;
			int x = iPixel % width;
			int y = iPixel / width;
			monoNeighbours = CalcMonoOffsets(x, y, width, height, otherHotPixels);
			colourNeighbours = CalcColourOffsets(x, y, width, height, otherHotPixels);
		}

		/// <summary>
		/// Despite the name, this returns absolute pixel indices, not offsets. The block includes
		/// (x, y) itself, which is left out when otherHotPixels contains this pixel, as it does
		/// when PermanentHotPixelList builds it.
		/// </summary>
		private static IArray<int> CalcMonoOffsets(int x, int y, int width, int height, IArray<int> otherHotPixels)
		{
			SimpleArray<int> neighbours = new SimpleArray<int>(); 

			AddOffset(x - 1, y - 1, width, height, otherHotPixels, neighbours);
			AddOffset(x - 1, y, width, height, otherHotPixels, neighbours);
			AddOffset(x - 1, y + 1, width, height, otherHotPixels, neighbours);
			AddOffset(x, y - 1, width, height, otherHotPixels, neighbours);
			AddOffset(x, y, width, height, otherHotPixels, neighbours);
			AddOffset(x, y + 1, width, height, otherHotPixels, neighbours);
			AddOffset(x + 1, y - 1, width, height, otherHotPixels, neighbours);
			AddOffset(x + 1, y, width, height, otherHotPixels, neighbours);
			AddOffset(x + 1, y + 1, width, height, otherHotPixels, neighbours);

			return neighbours;
		}

		/// <summary>
		/// At (0, 0) in a 5x5 image, only (0,0), (0,2), (2,0) and (2,2) lie inside, giving indices
		/// 0, 10, 2 and 12 in that order before hot pixels are removed.
		/// </summary>
		private static IArray<int> CalcColourOffsets(int x, int y, int width, int height, IArray<int> otherHotPixels)
		{
			SimpleArray<int> neighbours = new SimpleArray<int>();

			AddOffset(x - 2, y - 2, width, height, otherHotPixels, neighbours);
			AddOffset(x - 2, y, width, height, otherHotPixels, neighbours);
			AddOffset(x - 2, y + 2, width, height, otherHotPixels, neighbours);
			AddOffset(x, y - 2, width, height, otherHotPixels, neighbours);
			AddOffset(x, y, width, height, otherHotPixels, neighbours);
			AddOffset(x, y + 2, width, height, otherHotPixels, neighbours);
			AddOffset(x + 2, y - 2, width, height, otherHotPixels, neighbours);
			AddOffset(x + 2, y, width, height, otherHotPixels, neighbours);
			AddOffset(x + 2, y + 2, width, height, otherHotPixels, neighbours);

			return neighbours;
		}

		/// <summary>
		/// The bounds check must come first, because an out-of-range x would otherwise wrap into an
		/// index on the neighbouring row.
		/// </summary>
		private static void AddOffset(int x, int y, int width, int height, IArray<int> otherHotPixels, SimpleArray<int> neighbours)
		{
			if (x < 0 || x >= width || y < 0 || y >= height)
			{
				return;
			}
			int iPixel = y * width + x;
			if (otherHotPixels.Contains(iPixel))
			{
				return;
			}
			neighbours.Add(iPixel);
		}

		public int PixelIndex
		{
			get
			{
				return iPixel;
			}
		}

		public IArray<int> MonoNeighbours
		{
			get
			{
				return monoNeighbours;
			}
		}

		public IArray<int> ColourNeighbours
		{
			get
			{
				return colourNeighbours;
			}
		}

		private int iPixel;
		private IArray<int> monoNeighbours;
		private IArray<int> colourNeighbours;
	}
}
