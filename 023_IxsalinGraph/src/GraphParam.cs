/*
 * Holds a graph's visible X and Y range as observable properties, starting at 0 to 100 on both
 * axes; Set assigns all four bounds together and raises at most one NotifyUpdated call for the
 * batch.
 */
using A=Ixsalin.Core;


namespace Ixsalin.Graph
{
	/// <summary>
	/// グラフを表示する範囲のパラメータ
	/// </summary>
	public partial class GraphParam:A::ObservableObject,IGraphParam
	{
		public GraphParam()
		{
			this.xMin=0;
			this.xMax=100;
			this.yMin=0;
			this.yMax=100;
		}
		
		/// <summary>
		/// グラフの表示範囲をいっぺんにセットします。
		/// </summary>
		public void Set(double xMin,double xMax,double yMin,double yMax)
		{
			// All four SetProperty calls share this flag, so NotifyUpdated runs once at most, and
			// only if some call left it true.
			bool updated=false;
			this.SetProperty<double>(ref updated,ref this.xMin,xMin);
			this.SetProperty<double>(ref updated,ref this.xMax,xMax);
			this.SetProperty<double>(ref updated,ref this.yMin,yMin);
			this.SetProperty<double>(ref updated,ref this.yMax,yMax);
			if(updated)
				this.NotifyUpdated();
		}
				
		public double XMin
		{
			get{ return xMin; }
			set{ SetProperty<double>(ref this.xMin,value); }
		}
		public double XMax
		{
			get{ return xMax; }
			set{ SetProperty<double>(ref this.xMax,value); }
		}
		public double YMin
		{
			get{ return yMin; }
			set{ SetProperty<double>(ref this.yMin,value); }
		}
		public double YMax
		{
			get{ return yMax; }
			set{ SetProperty<double>(ref this.yMax,value); }
		}		
	}
}
