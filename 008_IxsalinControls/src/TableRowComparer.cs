/*
 * Orders table rows by the cell text of one column. The text is compared without regard to case,
 * and the result is flipped for descending order.
 */
using System.Collections;
using System.ComponentModel;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public class TableRowComparer : IComparer
	{
		public TableRowComparer(ITable table, string columnTitle, ListSortDirection direction)
		{
			columnID = table.GetColumnIDFromName(columnTitle);
			this.directionMultiplier = (direction == ListSortDirection.Ascending ? 1 : -1);
		}

		private int columnID;
		private int directionMultiplier;

		#region IComparer Members

		public int Compare(object x, object y)
		{
			// A negative ID from the title lookup makes every pair compare equal, so the order is
			// left unchanged.
			if (columnID < 0)
			{
				return 0;
			}

			var rowX = x as ITableRow;
			var rowY = y as ITableRow;
			if (rowX == null)
			{
				if (rowY == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if (rowY == null)
				{
					return 1;
				}
			}

			var valueX = rowX.Cells[columnID].Value;
			var valueY = rowY.Cells[columnID].Value;

			// Empty cells sort after filled ones in both directions, because these results skip
			// the direction multiplier. Ascending "b", "", "a" gives a, b, then the blank;
			// descending gives b, a, then the blank.
			if (string.IsNullOrEmpty(valueX))
			{
				if (string.IsNullOrEmpty(valueY))
				{
					return 0;
				}
				return 1;
			}

			if (string.IsNullOrEmpty(valueY))
			{
				return -1;
			}

			return string.Compare(valueX, valueY, true) * directionMultiplier;
		}

		#endregion
	}
}
