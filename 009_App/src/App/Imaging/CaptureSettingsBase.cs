/*
 * Common data for captured images: the image kind plus frame geometry, binning, pixel size and
 * exposure.
 */
using System;

namespace App.Imaging;
public class CaptureSettingsBase
{
	public const double Threshold = 0.1;
	private ImageKind source;
	/// <summary>
	/// Protected, so a subclass can replace the frame. ImageCaptureSettings does this after
	/// cropping.
	/// </summary>
	protected ICameraFrame settings;
	/// <summary>
	/// Builds a new FrameInfo from the separate values.
	/// </summary>
	public CaptureSettingsBase (ImageKind kind, int left, int top, int width, int height, int binX, int binY, double pixelWidth, double pixelHeight, TimeSpan exposure)
	{
		source = kind;
		settings = new  FrameInfo (left, top, width, height, binX, binY, pixelWidth, pixelHeight, exposure);
		return;
	}

	/// <summary>
	/// Uses the frame object as given, without copying it.
	/// </summary>
	public CaptureSettingsBase (ImageKind kind, ICameraFrame frame)
	{
		source = kind;
		settings = frame;
		return;
	}

	public ImageKind Source
	{
		get {
			return source;
		}
	}

	public ICameraFrame Settings
	{
		get {
			return settings;
		}
	}

}
