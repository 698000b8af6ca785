/*
 * Shared base for the camera classes. It keeps the filter pipeline passed to it, plus a binning
 * mode and a colour mode that start at their defaults and are exposed read-only. It also declares
 * Changed and Failed events.
 */
using System;

namespace App.Imaging;
public class CameraBase
{
	private Ixsalin.Core.CameraColourMode colourMode;
	private BinningMode binning;
	private IExposureCapture capture;
	private IFilterPipeline provider;
	/// <summary>
	/// Protected, so only subclasses such as CameraDevice and PlaceholderCamera create instances.
	/// </summary>
	protected CameraBase (IFilterPipeline pipeline)
	{
		provider = pipeline;
		binning = BinningMode.Default;
		colourMode = Ixsalin.Core.CameraColourMode.CameraDefault;
		return;
	}

	public event EventHandler Changed;

	public event ImageChangedHandler Failed;

	public Ixsalin.Core.CameraColourMode ColourMode2
	{
		get {
			return colourMode;
		}
	}

	public BinningMode Binning2
	{
		get {
			return binning;
		}
	}

	public IFilterPipeline Provider
	{
		get {
			return provider;
		}
	}

}
