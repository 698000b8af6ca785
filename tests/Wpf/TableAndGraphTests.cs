using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.View.Settings.ViewModel;
using Ixsalin.WPF.Controls;
using Xunit;

namespace Ixsalin.Tests.Wpf
{
    public class TableAndGraphTests
    {
        public class Camera
        {
            public string Name { get; set; }
            public string Sensor { get; set; }
        }

        static IxsalinTable<Camera> Table(params string[] namesAndSensors)
        {
            var data = new SimpleArray<Camera>();
            for (int i = 0; i < namesAndSensors.Length; i += 2)
                data.Add(new Camera { Name = namesAndSensors[i], Sensor = namesAndSensors[i + 1] }, false);
            return new IxsalinTable<Camera>(data);
        }

        static string[] Sorted(IxsalinTable<Camera> table, string column, ListSortDirection direction)
        {
            var rows = table.Rows.ToList();
            rows.Sort(new TableRowComparer(table, column, direction).Compare);
            return rows.Select(r => r.Cells[0].Value).ToArray();
        }

        [Fact]
        public void RowsSortByColumnIgnoringCaseWithEmptyCellsLast()
        {
            var table = Table("b", "x", "", "y", "A", "z", "c", null);

            Assert.Equal(new[] { "A", "b", "c", "" }, Sorted(table, "Name", ListSortDirection.Ascending));
            Assert.Equal(new[] { "c", "b", "A", "" }, Sorted(table, "Name", ListSortDirection.Descending));
            Assert.Equal(new[] { "A", "", "b", "c" }, Sorted(table, "Sensor", ListSortDirection.Descending));
            var unknown = new TableRowComparer(table, "Unknown", ListSortDirection.Ascending);
            Assert.Equal(0, unknown.Compare(table.Rows[0], table.Rows[1]));
            Assert.Equal(-1, new TableRowComparer(table, "Name", ListSortDirection.Descending).Compare(null, table.Rows[0]));
        }

        [Fact]
        public void SearchShowsRowsWithACellMatchingTheWildcardPattern()
        {
            var timing = new TimingHelper(() => null);
            var table = Table("Atik 460", "ICX694", "Horizon", "CMOS", "Apx60", "IMX455");
            var search = new TableSearchControl(timing, table);
            int completed = 0;
            table.SearchComplete += (s, e) => completed++;

            Func<string, bool[]> run = pattern =>
            {
                int before = completed;
                search.Search(pattern);
                var watch = Stopwatch.StartNew();
                while (completed == before && watch.ElapsedMilliseconds < 5000) { timing.Cycle(); Thread.Sleep(5); }
                return table.Rows.Select(r => r.IsVisible).ToArray();
            };

            Assert.Equal(new[] { true, false, true }, run("i?x*"));
            Assert.Equal(new[] { false, true, false }, run("cmos"));
            Assert.Equal(new[] { false, false, false }, run("460."));
            Assert.Equal(new[] { true, true, true }, run(""));
        }

        [Fact]
        public void FwhmGraphSpansTheDataAndDrawsTheRejectionLevel()
        {
            var monitor = new FWHMMonitor();
            var stacking = new AstroImageStackerSettingsDetails();
            var graph = new FWHMGraph(monitor, stacking);
            var limit = graph.Graph.Lines[0];

            Assert.Equal(new[] { 0.0, 10.0, 0.0, 10.0 }, new[] { graph.GraphParam.XMin, graph.GraphParam.XMax, graph.GraphParam.YMin, graph.GraphParam.YMax });
            monitor.Update(TimeSpan.FromSeconds(1), 3.0);
            monitor.Update(TimeSpan.FromSeconds(1), 4.0);
            Assert.Equal(10.0, graph.GraphParam.YMax);
            for (int i = 0; i < 12; i++)
                monitor.Update(TimeSpan.FromSeconds(1), 12.5);
            Assert.Equal(new[] { 0.0, 13.0, 12.5 }, new[] { graph.GraphParam.XMin, graph.GraphParam.XMax, graph.GraphParam.YMax });
            Assert.Equal(0, limit.Data.Data.Count);

            stacking.RejectFWHM.Value = true;
            Assert.Equal(new[] { 0.0, 30.0 }, limit.Data.Data.Select(p => p.X).ToArray());
            Assert.All(limit.Data.Data, p => Assert.Equal(10.0, p.Y));
        }
    }
}
