/*
 * Draws monitor data as two graph lines: blue for the NmrImageSet values and red for a flat FWHM
 * rejection limit. Each monitor update resets the blue data, recomputes the axis ranges and
 * redraws the limit. The limit is also redrawn when RejectFWHM or the rejection level changes, and
 * shutdown unsubscribes from the monitor.
 */
using System.Linq;
using Ixsalin.Core;
using Ixsalin.Core.Graph;
using Ixsalin.Image;

namespace Ixsalin.View.Settings.ViewModel {
	public class FWHMGraph : BaseListener, IFWHMGraph {
		readonly IFWHMMonitor monitor;
		readonly IAstroImageStackerSettingsDetails stackSettings;
		readonly SimpleGraph graph;
		readonly GraphParam graphParam;
		readonly IGraphLineEditor line;
		readonly IGraphLineEditor fwhmLimit;

		public FWHMGraph(IFWHMMonitor monitor, IAstroImageStackerSettingsDetails stackSettings) {
			this.monitor = monitor;
			this.stackSettings = stackSettings;

			graph = new SimpleGraph();
			fwhmLimit = graph.AddLine(IxsalinColour.Red, 1.0);
			line = graph.AddLine(IxsalinColour.Blue, 1.0);

			graphParam = new GraphParam();

			this.monitor.Updated += OnMonitorUpdated;

			AddListen(stackSettings.RejectFWHM, AssertFWHM);
			AddListen(stackSettings.FWHMRejectionLevel.Value, AssertFWHM);

			AssertGraph();
		}

		protected override void DoShutdown() {
			monitor.Updated -= OnMonitorUpdated;
		}

		void OnMonitorUpdated() {
			AssertGraph();
			AssertFWHM();
		}

		void AssertGraph() {
			var data = monitor.NmrImageSet;
			line.SetData(data);

			// The X range starts at the first point and spans at least 10 units. For example,
			// first X 3 and last X 8 give 3 to 13, while last X 20 gives 3 to 20; the Y range runs
			// from 0 to MaxFWHM, but never below 10.
			var maxx = 10.0;
			var minx = 0.0;
			if (data.Data.Count > 0) {
				minx = data.Data.First().X;
				maxx = minx + 10.0;
				var last = data.Data.Last().X;
				if (last > maxx) {
					maxx = last;
				}
			}
			var fwhm = monitor.MaxFWHM;
			if (fwhm < 10.0) {
				fwhm = 10.0;
			}
			graphParam.Set(minx, maxx, 0.0, fwhm);
		}

		void AssertFWHM() {
			var data = monitor.NmrImageSet;
			// Clearing first means the red line is left empty when rejection is off; FireUpdated
			// then announces that empty state, because SetData is not called on that path.
			fwhmLimit.Reset(false);
			if (!stackSettings.RejectFWHM.Value) {
				fwhmLimit.FireUpdated();
				return;
			}

			var store = new DataSet();
			var level = stackSettings.FWHMRejectionLevel.Value.Value;
			// The limit is a 30-unit flat segment at the rejection level. With level 4 and a first
			// X of 5, it runs from (5,4) to (35,4); with no data, it starts at 0.
			if (data.Data.Count == 0) {
				store.AddData(0.0, level);
				store.AddData(30.0, level);
			} else {
				store.AddData(data.Data.First.X, level);
				store.AddData(data.Data.First.X + 30.0, level);
			}
			fwhmLimit.SetData(store);
		}

		#region public IFWHMGraph Members

		public IGraph Graph {
			get { return graph; }
		}

		public IGraphParam GraphParam {
			get { return graphParam; }
		}

		public void ResetGraph() {
			monitor.Reset();
		}

		#endregion
	}
}
