/*
 * Declares small geometry and pipeline contracts: hull vertex and edge lists, a link between two
 * points with its distance, validation over a list of such links, a log sink, titled values,
 * coordinates, point collections, and a pipeline that splits one pixel buffer into red, green and
 * blue arrays.
 */
namespace App.Imaging
{
	public interface IHullData
	{
		IItemList<Vector2> HullVertices
		{
			get;
		}

		IItemList<Vector2> HullEdges
		{
			get;
		}
	}

	public interface IDistanceLink
	{
		Vector2 One
		{
			get;
		}

		Vector2 Two
		{
			get;
		}

		double Distance
		{
			get;
		}
	}

	public interface IPairValidator
	{
		bool Validate(IItemList<IDistanceLink> links);
	}

	public interface ILogSink
	{
		void Write(string category, string message);
	}

	public interface ITitledItem
	{
		int TitleID
		{
			get;
		}

		string Value
		{
			get;
		}
	}

	public interface ICoordinate
	{
		double X
		{
			get;
		}

		double Y
		{
			get;
		}
	}

	public interface IPointCollection
	{
		IItemList<ICoordinate> Points
		{
			get;
		}
	}

	public interface IFilterPipeline
	{
		/// <summary>
		/// The three channel arrays are out parameters, so the implementation supplies them. mixer
		/// is optional and defaults to null.
		/// </summary>
		void Split(double[] pixels, int width, int height, out double[] red, out double[] green, out double[] blue, IChannelMixer mixer = null);
	}
}
