using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.Graph;
using Ixsalin.Core.VM;
using Ixsalin.Image;

namespace Dusk.Core.VM
{
	#region GuideInfoVM
	/// <summary>
	/// vm for the guide info window
	/// </summary>
	public class GuideInfoVM : IxsalinWindowVMBase
	{
		#region Ctor
		/// <summary>
		/// Keeps two rolling guide error graphs, north to south and west to east, each holding the
		/// last 25 samples.
		/// </summary>
		public GuideInfoVM(IAutoGuider autoGuider)
			: base("Guide Info")
		{
			this.AutoGuide = autoGuider.AutoGuideStartStop;
			this.Settings = new SettingsEditor(autoGuider, true);

			this.GraphNS = new SimpleGraph();
			this.GraphParamNS = new GraphParam();
			this.GraphWE = new SimpleGraph();
			this.GraphParamWE = new GraphParam();
			// Y is always -6 to +6
			// X always 25 points but we need to slide the points along 
			this.GraphParamNS.Set(0, XMax, -YMax, YMax);
			this.GraphParamWE.Set(0, XMax, -YMax, YMax);
			this.nsLine = this.GraphNS.AddLine(IxsalinColour.Red, 2);
			this.weLine = this.GraphWE.AddLine(IxsalinColour.Red, 2);
			this.dataSetNS = new DataSet();
			this.dataSetWE = new DataSet();

			// listen for changes in data so we can update the graphs accordingly
			this.AddListen(autoGuider.AutoGuideDataNS, () => OnData(autoGuider.AutoGuideDataNS.Data, nsLine, dataSetNS, GraphParamNS));
			this.AddListen(autoGuider.AutoGuideDataWE, () => OnData(autoGuider.AutoGuideDataWE.Data, weLine, dataSetWE, GraphParamWE));
		}


		// handle on data
		private void OnData(IArray<IDataPoint> data, IGraphLineEditor line, DataSet dataSet, GraphParam param)
		{
			// always want a max of 25 point but sliding along
			// the graph x is 0-25
			int finX = data.Count;
			// With fewer than 25 samples the x range is held at 0 to 25 so the points do not
			// stretch; after that it slides, for example 40 samples show 15 to 40.
			int minX = data.Count - XMax;
			if (minX < 0)
			{
				minX = 0;
				finX = XMax;
			}
			// The set is rebuilt from the chosen range on each update instead of shifting the old
			// points along.
			dataSet.Reset();
			double min = double.MaxValue;
			double max = double.MinValue;
			// add the data set points - we add in order rather than swapping out values
            for (int ii = minX; ii < data.Count; ii++)
			{
				var point = data[ii];
				dataSet.AddData(point.X, point.Y, false);
				double val = point.Y;
				if (val < min)
				{
					min = val;
				}
				if (val > max)
				{
					max = val;
				}
			}
			// The range is widened by 10 percent but never narrower than -6 to +6; for example a
			// peak of 8 becomes 8.8 and a peak of 3 stays at 6.
			min = Equation.BoundHigh(-YMax, min * 1.1);
			max = Equation.BoundLow(YMax, max * 1.1);
			param.Set(minX, finX, min, max);

			// redraw the graph
            line.SetData(dataSet, true);
		}
		#endregion

		#region Properties
		#region AutoGuide
		public ISmartToggle AutoGuide { get; private set; }
		#endregion

		#region Settings
		public SettingsEditor Settings { get; private set; }
		#endregion

		#region GraphNS
		public SimpleGraph GraphNS { get; private set; }
		#endregion
		#region GraphParamNS
		public GraphParam GraphParamNS { get; private set;}
		#endregion
		#region GraphWE
		public SimpleGraph GraphWE { get; private set; }
		#endregion
		#region GraphParamWE
		public GraphParam GraphParamWE { get; private set;}
		#endregion
		#endregion

		#region Constants
		// we only ever want 25 points to move along
		private const int XMax = 25;
		private const int YMax = 6;
		#endregion

		#region Variables
		#region DataSet NS/WE
		private DataSet dataSetNS = null;
		private DataSet dataSetWE = null; 
		#endregion
		#region Graph line editor NS/WE
		private IGraphLineEditor nsLine = null;
		private IGraphLineEditor weLine = null;
		#endregion
		#endregion
	}
	#endregion // GuideInfoVM
}
