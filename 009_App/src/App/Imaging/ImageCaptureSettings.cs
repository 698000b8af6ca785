/*
 * Builds a three-plane colour image from a raw buffer. The frame is trimmed so its width and
 * height are multiples of 4. The pipeline then splits the buffer into three planes, each wrapped
 * in a PixelStack of the trimmed size. The planes are exposed as PlaneA, PlaneB and PlaneC, and
 * through IColourImage as Red, Green and Blue.
 */
using System;

namespace App.Imaging;
public class ImageCaptureSettings : CaptureSettingsBase, IFullColourImage, IColourImage, IImage
{
	private double[] rawData;
	private IMutablePixelStack planeA;
	private IMutablePixelStack planeB;
	private IMutablePixelStack planeC;
	/// <summary>
	/// Packs the separate frame values into a FrameInfo and delegates to the main constructor.
	/// </summary>
	public ImageCaptureSettings (int left, int top, int width, int height, int binX, int binY, double pixelWidth, double pixelHeight, TimeSpan exposure, double[] data, IFilterPipeline pipeline, IChannelMixer mixer = null) : this (new  FrameInfo (left, top, width, height, binX, binY, pixelWidth, pixelHeight, exposure), data, pipeline, mixer) {}
	public ImageCaptureSettings (ICameraFrame frame, double[] data, IFilterPipeline pipeline, IChannelMixer mixer = null) : base (ImageKind.Colour, frame)
	{
		// rawData keeps the buffer as passed in, before any cropping.
		rawData = data;
		// For example, a width of 1023 leaves 3 and becomes 1020, while a height of 768 leaves 0
		// and stays unchanged.
		int excessWidth = frame.Width % 4;
		int excessHeight = frame.Height % 4;
		if (excessWidth != 0 || excessHeight != 0) {
			FrameInfo cropped = new  FrameInfo (frame);
			cropped.Width -= excessWidth;
			cropped.Height -= excessHeight;
			frame = cropped;
			// Replaces the inherited frame, so Settings reports the cropped size rather than the
			// original.
			settings = frame;
			// Crop receives both the new size and the amounts removed, so the buffer matches the
			// cropped frame before splitting.
			data = PixelArrays.Crop (data, cropped.Width, cropped.Height, excessWidth, excessHeight);
		}
		int width = frame.Width;
		int height = frame.Height;
		double[] first;
		double[] second;
		double[] third;
		// The mixer may be null, which is the default.
		pipeline.Split (data, width, height, out first, out second, out third, mixer);
		planeA = new  PixelStack (first, width, height);
		planeB = new  PixelStack (second, width, height);
		planeC = new  PixelStack (third, width, height);
		return;
	}

	/// <summary>
	/// Assembles an image from planes that already exist. rawData is left null in this case.
	/// </summary>
	private ImageCaptureSettings (ICameraFrame frame, IMutablePixelStack first, IMutablePixelStack second, IMutablePixelStack third) : base (ImageKind.Colour, frame)
	{
		planeA = first;
		planeB = second;
		planeC = third;
		return;
	}

	public IMutablePixelStack PlaneA
	{
		get {
			return planeA;
		}
	}

	/// <summary>
	/// Red, Green and Blue map to planes A, B and C in that order.
	/// </summary>
	IPixelStack IColourImage.Red
	{
		get {
			return planeA;
		}
	}

	public IMutablePixelStack PlaneB
	{
		get {
			return planeB;
		}
	}

	IPixelStack IColourImage.Green
	{
		get {
			return planeB;
		}
	}

	public IMutablePixelStack PlaneC
	{
		get {
			return planeC;
		}
	}

	IPixelStack IColourImage.Blue
	{
		get {
			return planeC;
		}
	}

}
