/*
 * Finds a column's position by exact, case-sensitive title, returning the first match or -1 when
 * there is none. TableRowComparer treats -1 as all rows being equal.
 */
using System.Linq;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Helper extenders to <see cref="ITable"/>.
    /// </summary>
    public static class ITableExtender
    {
        /// <summary>
        /// Gets the associated column ID from it's title.
        /// </summary>
        public static int GetColumnIDFromName(this ITable table, string columnTitle)
        {
            var columnCount = table.Columns.Count;
            for (var index = 0; index < columnCount; ++index)
            {
                if (table.Columns[index].Title == columnTitle)
                {
                    return index;
                }
            }
            return -1;
        }
    }
}
