/*
 * Filters table rows by a wildcard pattern on a background ProgressThread. Search stores the
 * pattern and calls Apply, which hands the thread a new ProgressCommandSearch, holding the table
 * and the pattern as of that moment, together with FinishedSearch. When the run finishes,
 * FinishedSearch raises the table's SearchComplete. Apply alone reruns the stored pattern, e.g.
 * after the table's rows are replaced. Filtering only sets each row's IsVisible.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    /// <summary>
    /// Interface for exposing the table search functions.
    /// </summary>
    public interface ITableSearchControl
    {
        /// <summary>
        /// Access the progress action.
        /// </summary>
        IProgressInfo Progress { get; }

        /// <summary>
        /// Search the table from the specified pattern.
        /// </summary>
        /// <param name="pattern">Supports basic wildcards: * and ?</param>
        void Search(string pattern);

        /// <summary>
        /// Apply the current search pattern.
        /// </summary>
        void Apply();
    }

    /// <summary>
    /// Class that perform a search on a table.
    /// </summary>
    public class TableSearchControl : ITableSearchControl
    {
        private ITimingHelper timing;
        private string pattern;
        private ITableUpdator table;
        private ProgressThread progressThread;

        /// <summary>
        /// Initializes a new <see cref="TableSearchControl"/>.
        /// </summary>
        public TableSearchControl(ITimingHelper timing, ITableUpdator table)
        {
            this.timing = timing;
            this.table = table;

            // Empty until Search is called, so an early Apply shows every row.
            pattern = string.Empty;

            progressThread = new ProgressThread(timing, "TableSearch");
        }

        /// <summary>
        /// Search the table from the specified pattern.
        /// </summary>
        /// <param name="pattern">Supports basic wildcards: * and ?</param>
        public void Search(string pattern)
        {
            this.pattern = pattern;
            Apply();
        }

        /// <summary>
        /// Apply the current search pattern.
        /// </summary>
        public void Apply()
        {
            progressThread.SetCommand(new ProgressCommandSearch(table, pattern), FinishedSearch);
        }

        /// <summary>
        /// Receives the table returned by Run, which is the same instance given to the command.
        /// </summary>
        private void FinishedSearch(ITableUpdator table)
        {
            table.FireSearchComplete();
        }

        /// <summary>
        /// Access the progress action.
        /// </summary>
        public IProgressInfo Progress
        {
            get { return progressThread; }
        }

        /// <summary>
        /// Action that performs the search on the table rows.
        /// </summary>
        private class ProgressCommandSearch : IProgressThreadCommand<ITableUpdator>
        {
            private ITableUpdator table;
            private string pattern;
            public ProgressCommandSearch(ITableUpdator table, string pattern)
            {
                this.table = table;
                this.pattern = pattern;
            }

            /// <summary>
            /// Performs the search.
            /// </summary>
            public ITableUpdator Run(IProgressThreadInfo threadInfo)
            {
                // An empty or null pattern shows every row and reports no progress.
                if (string.IsNullOrEmpty(pattern))
                {
                    foreach (var row in table.Rows)
                    {
                        row.IsVisible = true;
                    }
                    return table;
                }

                // Every row is hidden first, so if the run is cancelled partway, rows not yet
                // checked stay hidden.
                foreach (var row in table.Rows)
                {
                    row.IsVisible = false;
                }

                // Case-insensitive and unanchored: a pattern matches anywhere in a cell, so "cam"
                // matches "Camera".
                var regEx = new Regex(WildcardToRegex(pattern), RegexOptions.IgnoreCase);

                var count = table.Rows.Count;
                // Percent per row: with 4 rows, progress is reported as 0, 25, 50 and 75. With no
                // rows the division gives infinity, but the loop never runs.
                var progressStep = 100.0 / count;
                for (var index = 0; index < count; ++index)
                {
                    var row = table.Rows[index];

                    if (threadInfo.HasBeenCancelled)
                    {
                        return table;
                    }

                    // A row stays visible if any of its cells matches, including cells in hidden
                    // columns.
                    var isValid = false;
                    foreach (var cell in row.Cells)
                    {
                        if (regEx.IsMatch(cell.Value))
                        {
                            isValid = true;
                            break;
                        }
                    }

                    row.IsVisible = isValid;
                    threadInfo.SetProgress(index * progressStep);
                }
                return table;
            }

            /// <summary>
            /// Converts a wildcard pattern to regular expression.
            /// </summary>
            public static string WildcardToRegex(string pattern)
            {
                // Escapes regex characters, then restores the escaped wildcards: "C?m*" escapes to
                // "C\?m\*" and becomes "C.m.*".
                return Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".");
            }
        }
    }
}
