/*
 * Image-processing pipeline for cameras. A single static FallbackSettings instance is shared
 * through Provider. Independent of that, each CameraProvider instance is a separate pipeline. The
 * nested request classes package a piece of work as an IRunnable: an operation together with its
 * pixel buffers and the image width and height.
 */
using System;

namespace App.Imaging;
public class CameraProvider : IFilterPipeline {
	private const double OneThird = 1.0 / 3.0;
	static private FallbackSettings fallback = new FallbackSettings ();

	public CameraProvider ()
	{
		return;
	}

	public static IFilterPipeline Provider
	{
		get {
			return fallback;
		}
	}

	private class FrameRequest : IRunnable
	{
		private int width;
		private int height;
		private double[] data;
		private IImageFilter filter;
		public FrameRequest (IImageFilter filter, double[] data, int width, int height)
		{
			this.filter = filter;
			this.data = data;
			this.width = width;
			this.height = height;
			return;
		}

	}

	/// <summary>
	/// Holds a function that maps one buffer and its dimensions to a new buffer. Result stays null
	/// until something assigns it.
	/// </summary>
	private class BinningRequest : IRunnable
	{
		private Func<double[], int, int, double[]> function;
		private double[] data;
		private int width;
		private int height;
		private double[] result;
		public BinningRequest (Func<double[], int, int, double[]> function, double[] data, int width, int height)
		{
			this.function = function;
			this.data = data;
			this.width = width;
			this.height = height;
			return;
		}

		public double[] Result
		{
			get {
				return result;
			}
		}

	}

	/// <summary>
	/// Holds a function that combines two buffers. Both buffers share the single width and height
	/// stored here, so they must describe images of the same size.
	/// </summary>
	private class CombineRequest : IRunnable
	{
		private Func<double[], double[], int, int, double[]> function;
		private double[] first;
		private double[] second;
		private int width;
		private int height;
		private double[] result;
		public CombineRequest (Func<double[], double[], int, int, double[]> function, double[] first, double[] second, int width, int height)
		{
			this.function = function;
			this.first = first;
			this.second = second;
			this.width = width;
			this.height = height;
			return;
		}

		public double[] Result
		{
			get {
				return result;
			}
		}

	}


}
