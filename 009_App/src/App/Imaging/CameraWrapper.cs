/*
 * Presents an ICameraSession through a stable object. Binning, serial number, colour mode and
 * Provider are all read from the attached inner session, with Provider coming from its
 * Calibration. Details is the wrapper's own object and is not forwarded.
 */
using System;

namespace App.Imaging;
public partial class CameraWrapper : ICameraSession, ICamera
{
	private ICameraSession inner;
	private Ixsalin.Core.CameraDetails details;
	public CameraWrapper (ICameraSession camera = null)
	{
		details = new  Ixsalin.Core.CameraDetails ();
		// The camera argument defaults to null, and CameraController relies on that default.
		bool attached = Attach (camera);
		return;
	}

	public event EventHandler Changed;

	public event ImageChangedHandler Failed;

	public BinningMode Binning3
	{
		get {
			return inner.Binning;
		}
	}

	public ICameraSession Inner
	{
		get {
			return inner;
		}
	}

	public string SerialNumber
	{
		get {
			return inner.SerialNumber;
		}
	}

	public Ixsalin.Core.ICameraDetails Details4
	{
		get {
			return details;
		}
	}

	public Ixsalin.Core.CameraColourMode ColourMode3
	{
		get {
			return inner.ColourMode;
		}
	}

	public IFilterPipeline Provider
	{
		get {
			return inner.Calibration;
		}
	}

}
