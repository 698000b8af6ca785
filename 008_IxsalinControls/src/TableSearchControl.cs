/*
 * Filters table rows by a wildcard pattern. Search stores the pattern, and Apply hands a new
 * search command to the progress thread; when it completes, the callback raises the table's
 * search-complete event. The command rewrites each row's visibility flag, which viewers then read.
 */
using System.Text.RegularExpressions;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public class TableSearchControl : ITableSearchControl
	{
		public TableSearchControl(ITimingHelper timing, ITableUpdator table)
		{
			this.timing = timing;
			this.table = table;
			this.pattern = string.Empty;

			this.progressThread = new ProgressThread(timing, A.d.ag(4435));
		}

		private ITimingHelper timing;
		private string pattern;
		private ProgressThread progressThread;
		private ITableUpdator table;

		#region ITableSearchControl Members

		public void Search(string pattern)
		{
			this.pattern = pattern;
			Apply();
		}

		public void Apply()
		{
			progressThread.SetCommand(new ProgressCommandSearch(this.table, this.pattern), FinishedSearch);
		}

		private void FinishedSearch(ITableUpdator table)
		{
			table.FireSearchComplete();
		}

		public IProgressInfo Progress
		{
			get { return progressThread; }
		}

		#endregion

		private class ProgressCommandSearch : IProgressThreadCommand<ITableUpdator>
		{
			public ProgressCommandSearch(ITableUpdator table, string pattern)
			{
				this.table = table;
				this.pattern = pattern;
			}

			private ITableUpdator table;
			private string pattern;

			#region IProgressThreadCommand Members

			public ITableUpdator Run(IProgressThreadInfo threadInfo)
			{
				// A null or empty pattern shows every row.
				if (string.IsNullOrEmpty(pattern))
				{
					foreach (var row in table.Rows)
					{
						row.IsVisible = true;
					}
					return table;
				}


				// Because all rows are hidden first, a cancelled search leaves the rows it had not
				// yet checked hidden.
				foreach (var row in table.Rows)
				{
					row.IsVisible = false;
				}

				var regex = new Regex(WildcardToRegex(pattern));

				// now do search with wildcards
				var count = table.Rows.Count;
				// Progress is a percentage: with 200 rows, scale is 0.5 and the last row reports
				// 99.5.
				var scale = 100.0 / count;
				for (int i = 0; i < count; i++)
				{
					var row = table.Rows[i];
					if (threadInfo.HasBeenCancelled)
					{
						return table;
					}

					bool shouldShow = false;
					foreach (var cell in row.Cells)
					{
						// The regex is case-sensitive and not anchored, so a match anywhere in any
						// cell shows the row.
						if (regex.IsMatch(cell.Value))
						{
							shouldShow = true;
							break;
						}
					}

					row.IsVisible = shouldShow;
					threadInfo.SetProgress(i * scale);
				}

				return table;
			}

			public static string WildcardToRegex(string pattern)
			{
				// Escaping makes every pattern character literal; then two escaped tokens are
				// swapped for regex fragments.
				return Regex.Escape(pattern).
				Replace(A.d.ag(4823), A.d.ag(4828)).
				Replace(A.d.ag(4833), A.d.ag(2267));
			}
			#endregion
		}
	}
}
