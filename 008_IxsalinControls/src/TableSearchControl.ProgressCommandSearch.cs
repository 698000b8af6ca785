/*
 * Filters a table's rows by a wildcard pattern, leaving visible only rows where at least one cell
 * matches. Run hides every row, then tests rows in order, reporting progress and returning early
 * on cancellation. An empty or null pattern shows every row instead.
 */
using System.Text.RegularExpressions;

namespace Ixsalin.Controls
{
    public partial class TableSearchControl : ITableSearchControl
    {
        private partial class ProgressCommandSearch
        {
            public ProgressCommandSearch(ITableUpdator table, string pattern)
            {
                this.table = table;
                this.pattern = pattern;
            }

            public ITableUpdator Run(ThreadInfo threadInfo)
            {
                if (string.IsNullOrEmpty(pattern))
                {
                    foreach (ITableRow row in table.Rows)
                    {
                        row.IsVisible = true;
                    }
                    return table;
                }
                // Rows not reached before a cancellation stay hidden.
                foreach (ITableRow hiddenRow in table.Rows)
                {
                    hiddenRow.IsVisible = false;
                }
                string regexPattern = WildcardToRegex(pattern);
                // The pattern is unanchored, so it matches anywhere in a cell: "a?c" matches
                // "xabcx".
                Regex regex = new Regex(regexPattern);
                int count = table.Rows.Count;
                // With 4 rows the step is 25, so the reported values are 0, 25, 50 and 75.
                double progressStep = 100.0 / ((double) count);
                for (int i = 0; i < count; i++)
                {
                    ITableRow currentRow = table.Rows[i];
                    if (threadInfo.IsCancellationPending)
                    {
                        return table;
                    }
                    bool matched = false;
                    foreach (ITableCell cell in currentRow.Cells)
                    {
                        if (regex.IsMatch(cell.Value))
                        {
                            matched = true;
                            break;
                        }
                    }
                    currentRow.IsVisible = matched;
                    threadInfo.ReportProgress(i * progressStep);
                }
                return table;
            }

            public static string WildcardToRegex(string pattern)
            {
                // Escaping first makes other characters literal; "a*b" becomes "a.*b".
                return Regex.Escape(pattern).Replace(@"\?", ".").Replace(@"\*", ".*");
            }
        }
    }
}
