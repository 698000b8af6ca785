/*
 * Builds a 3x3 table of neighbour index offsets for a row-major pixel array and caches one table
 * per image width. The first index picks the left, middle or right column position and the second
 * picks the top, middle or bottom row, with y growing downward. Each entry lists only the offsets
 * that stay inside the image for a pixel in that region: 3 for a corner, 5 for an edge and 8 for
 * an interior pixel.
 */
using System.Collections.Generic;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class OffsetArray: IOffsetArray
	{
		static OffsetArray()
		{
			arrays = new Dictionary<int, IOffsetArray>();
		}
		
		/// <summary>
		/// With width 10, the interior list is -11, -10, -9, -1, 1, 9, 10, 11, which covers the row
		/// above, then the same row, then the row below.
		/// </summary>
		private OffsetArray(int width)
		{
			// offsetArray: stores array of offsets by x and y
			
            offsetArray = new IArray<int>[3,3];

			SimpleArray<int> offsets;

			// top left corner
			offsets = new SimpleArray<int>();
            offsets.Add(1);
			offsets.Add(width);
			offsets.Add(width+1);
			offsetArray[0, 0] = offsets;

			// center top
			offsets = new SimpleArray<int>();
			offsets.Add(-1);
			offsets.Add(1);
			offsets.Add(width-1);
			offsets.Add(width);
			offsets.Add(width+1);
			offsetArray[1, 0] = offsets;

			// top right corner
			offsets = new SimpleArray<int>();
			offsets.Add(-1);
			offsets.Add(width-1);
			offsets.Add(width);
			offsetArray[2,0] = offsets;

			// center left
			offsets = new SimpleArray<int>();
			offsets.Add(-width);
			offsets.Add(-width + 1);
			offsets.Add(1);
			offsets.Add(width);
			offsets.Add(width + 1);
			offsetArray[0, 1] = offsets;

			// center center
			offsets = new SimpleArray<int>();
			offsets.Add(-width - 1);
			offsets.Add(-width);
			offsets.Add(-width + 1);
			offsets.Add(-1);
			offsets.Add(1);
			offsets.Add(width - 1);
			offsets.Add(width);
			offsets.Add(width + 1);
			offsetArray[1,1] = offsets;

			// center right
			offsets = new SimpleArray<int>();
			offsets.Add(-width - 1);
			offsets.Add(-width);
			offsets.Add(-1);
			offsets.Add(width - 1);
			offsets.Add(width);
			offsetArray[2, 1] = offsets;

			// bottom left
			offsets = new SimpleArray<int>();
			offsets.Add(-width);
			offsets.Add(-width + 1);
			offsets.Add(1);
			offsetArray[0, 2] = offsets;
			// bottom center
			offsets = new SimpleArray<int>();
			offsets.Add(-width - 1);
			offsets.Add(-width);
			offsets.Add(-width + 1);
			offsets.Add(-1);
			offsets.Add(1);
			offsetArray[1, 2] = offsets;
			// bottom right
			offsets = new SimpleArray<int>();
			offsets.Add(-width - 1);
			offsets.Add(-width);
			offsets.Add(-1);
			offsetArray[2, 2] = offsets;

		}

		/// <summary>
		/// The first call for a width builds and stores the table, and every later call with that
		/// width returns the same shared instance.
		/// </summary>
		public static IOffsetArray Create(int width)
		{
			IOffsetArray offArray;
			if (arrays.TryGetValue(width, out offArray))
			{
				return offArray;
			}
			offArray = new OffsetArray(width);
			arrays.Add(width, offArray);
			return offArray;
		}

		public IArray<int> this[int i, int j]
		{
			get
			{
				return offsetArray[i, j];
			}
		}

        private IArray<int>[,] offsetArray;
		private static Dictionary<int, IOffsetArray> arrays;
	}
}
