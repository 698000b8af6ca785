using System.Linq;
using Ixsalin.Core.Control;
using Ixsalin.Image;
using Dusk.Core.Model;
using Ixsalin.Core;
using Ixsalin.Core.Graph;
using Ixsalin.Image.Control;

namespace Dusk.Core.VM
{
	#region FWHMGraphVM
	/// <summary>
	/// Plots star size per image as a green line, plus a red horizontal reject line when stacking
	/// settings are given and rejection is on.
	/// </summary>
	public class FWHMGraphVM : IFWHMGraph
	{
		#region Ctor
		public FWHMGraphVM(IFWHMMonitor monitor, IImageStackingSettings stackSettings = null)
		{
			this.monitor = monitor;
			this.stackSettings = stackSettings;
			this.graph = new SimpleGraph();
			this.fwhmLimit = graph.AddLine(IxsalinColour.Red, 1.0);
			this.line = graph.AddLine(IxsalinColour.Green, 1.0);
			this.graphParam = new GraphParam();

			// attach to monitor
			this.monitor.Updated += OnMonitorUpdated;

			// if recieve updates as stack settings changes
			if (null != stackSettings)
			{
				this.stackSettings.Updated += this.AssertFWHM;
			}
			// Sets the axes at once so the graph shows a 0 to 10 frame before any data arrives.
			AssertGraph();
		}
		#endregion

		#region Attach/detach from listen events
		// shutdown
		public void Shutdown()
		{
			this.monitor.Updated -= OnMonitorUpdated;

			if (null != stackSettings)
			{
				stackSettings.Updated -= this.AssertFWHM;
			}
		}
		#endregion

		#region Event handling
		/// <summary>
		/// Called by the monitor when the monitor is changed
		/// </summary>
		private void OnMonitorUpdated()
		{
			AssertGraph();
			// The reject line starts at the first data point, so it is redrawn after every data
			// change as well as on a settings change.
			AssertFWHM();
		}

		// put in the main data points and resizes the graph view acordingly
		private void AssertGraph()
		{
			IDataSet data = this.monitor.NmrImageSet;
			this.line.SetData(data, true);
			// The x axis spans at least 10 points past the first, then grows with the data; for
			// example points 3 to 20 give 3 to 20, and 3 to 8 give 3 to 13.
			double maxX = 10;
			double minX = 0;
			// always want 10 data point - once we go beyond that then filled graph
			if (data.Data.Count > 0)
			{
				minX = data.Data.First().X;
				maxX = minX + 10;

				// now get the max val
				double max = data.Data.Last().X;
				if (max > maxX)
				{
					maxX = max;
				}
			}
			// Y always starts at zero and reaches at least 10, so a small star size does not fill
			// the whole graph.
			double maxY = this.monitor.MaxFWHM;
			if (maxY < 10)
			{
				maxY = 10;
			}
			// always start min y at zero
			this.graphParam.Set(minX, maxX, 0, maxY);
		}

		// put the fwhm score limit line in place if required
		private void AssertFWHM()
		{
			if (null == stackSettings)
			{
				return;
			}
			IDataSet data = this.monitor.NmrImageSet;
			this.fwhmLimit.Reset();
			if (!this.stackSettings.RejectFWHM)
			{
				// The line is cleared and still fires an update so the view drops the reject line
				// it last drew.
				this.fwhmLimit.FireUpdated();
				return;
			}

			DataSet line = new DataSet();
			double y = this.stackSettings.FWHMRejectLevel.Value;
			if (data.Data.Count == 0)
			{
				// The line is 30 units long, from the first point or from zero when there is no
				// data.
				line.AddData(0, y, false);
				line.AddData(30, y, false);
			}
			else
			{
				line.AddData(data.Data.First.X, y, false);
				line.AddData(data.Data.First.X + 30, y, false);
			}
			this.fwhmLimit.SetData(line, true);
		}
		#endregion

		#region ResetGraph
		public void ResetGraph()
		{
			this.monitor.Reset();
		}
		#endregion

		#region Properties
		public IGraph Graph
		{
			get { return this.graph; }
		}

		public IGraphParam GraphParam
		{
			get { return this.graphParam; }
		}
		#endregion
		#region Variables
		// monitors the NmrImageSet and provides score info
		private IFWHMMonitor monitor = null;
		// if rejecting based upon fwhm score then draw the judgement line on the graph
		private IImageStackingSettings stackSettings = null;

		#region Graph
		// Graph details - a simple graph, 2 lines, dataset(lastImage) and a judgement line	
		private SimpleGraph graph = null;
		private GraphParam graphParam = null;
		private IGraphLineEditor line = null;
		private IGraphLineEditor fwhmLimit = null;
		#endregion
		#endregion

	}
	#endregion // FWHMGraphVM
}
