/*
 * Draws the monitor's FWHM history as one line on a SimpleGraph and, when stacking rejects by
 * FWHM, a second line at the reject level. The graphParam range values are recomputed from the
 * history. Monitor updates redraw the history, the ranges and the reject line, while
 * stacking-setting updates redraw only the reject line. ResetGraph only resets the monitor.
 */
namespace Ixsalin.View.Settings.ViewModel
{
    using Ixsalin.Core;
    using Ixsalin.Graph;
    using System;
    using System.Windows.Media;

    public partial class FullWidthHalfMaxGraph : IFullWidthHalfMaxGraph
    {
        private Ixsalin.Core.IImageStackingSettings stackSettings;
        private Ixsalin.Graph.SimpleGraph graph;
        private Ixsalin.Graph.GraphParam graphParam;
        private Ixsalin.Graph.IGraphLineEditor fwhmLimit;
        private Ixsalin.Graph.IGraphLineEditor line;

        public FullWidthHalfMaxGraph(IImageQualityMonitor monitor, Ixsalin.Core.IImageStackingSettings stackSettings)
        {
            this.monitor = monitor;
            this.stackSettings = stackSettings;
            this.graph = new Ixsalin.Graph.SimpleGraph();
            this.fwhmLimit = this.graph.AddLine(Brushes.Red, 1.0, null);
            this.line = this.graph.AddLine(Brushes.Blue, 1.0, null);
            this.graphParam = new Ixsalin.Graph.GraphParam();
            this.monitor.Updated += new EventHandler(this.OnMonitorUpdated);
            this.stackSettings.Updated += new EventHandler(this.OnStackSettingsUpdated);
            // Run once here so the graph has data and ranges before any monitor update.
            this.AssertGraph();
        }

        public void Shutdown()
        {
            this.monitor.Updated -= new EventHandler(this.OnMonitorUpdated);
            this.stackSettings.Updated -= new EventHandler(this.OnStackSettingsUpdated);
        }

        private void OnMonitorUpdated(object sender, EventArgs e)
        {
            this.AssertGraph();
            this.AssertFWHM();
        }

        private void AssertGraph()
        {
            IGraphData imageQuality = this.monitor.FWHMHistory;
            this.line.SetData(imageQuality, true);
            // These are the defaults for an empty history, so Set receives 0 and 10 as its first
            // pair.
            double min = 10.0;
            double max = 0.0;
            // With points, the first pair runs from the first X to the later of first X + 10 and
            // last X; for example, first 5 and last 12 gives 5 and 15, while first 5 and last 40
            // gives 5 and 40.
            if (imageQuality.Points.Count > 0) {
                max = System.Linq.Enumerable.First<GraphPoint>(imageQuality.Points).X;
                min = max + 10.0;
                double lastX = System.Linq.Enumerable.Last<GraphPoint>(imageQuality.Points).X;
                if (lastX > min) {
                    min = lastX;
                }
            }
            // The last argument is MaxFWHM floored at 10, so a MaxFWHM of 3 gives 10.
            double maxFWHM = this.monitor.MaxFWHM;
            if (maxFWHM < 10.0) {
                maxFWHM = 10.0;
            }

            this.graphParam.Set(max, min, 0.0, maxFWHM);
        }

        private void OnStackSettingsUpdated(object sender, EventArgs e)
        {
            this.AssertFWHM();
        }

        private void AssertFWHM()
        {
            IGraphData imageQuality = this.monitor.FWHMHistory;
            // The line is cleared first, so turning rejection off leaves it empty; the else branch
            // only fires Updated so listeners see the cleared line.
            this.fwhmLimit.Reset(false);

            if (this.stackSettings.RejectFWHM)
            {
                // Two points at the reject level make a flat segment 30 wide that starts at the
                // first history X, or at 0 when there is no history; for example, level 4.5 with
                // first X 12 gives (12, 4.5) to (42, 4.5).
                PointSeries list = new PointSeries();
                double value = this.stackSettings.FWHMRejectLevel.Value;
                if (imageQuality.Points.Count == 0)
                {
                    list.Add(0.0, value);
                    list.Add(30.0, value);
                }
                else
                {
                    list.Add(imageQuality.Points.First.X, value);
                    list.Add(imageQuality.Points.First.X + 30.0, value);
                }
                this.fwhmLimit.SetData(list, true);
            }
            else
            {
                this.fwhmLimit.FireUpdated();
            }
        }

        public void ResetGraph()
        {
            this.monitor.Reset();
        }

        /// <summary>
        /// Gets the graph.
        /// </summary>
        public Ixsalin.Graph.IGraph Graph
        {
            get { return this.graph; }
        }

        public Ixsalin.Graph.IGraphParam GraphParam
        {
            get { return this.graphParam; }
        }
    }

    public interface IFullWidthHalfMaxGraph
    {
        Ixsalin.Graph.IGraph Graph { get; }
        Ixsalin.Graph.IGraphParam GraphParam { get; }
        void ResetGraph();
    }
}
