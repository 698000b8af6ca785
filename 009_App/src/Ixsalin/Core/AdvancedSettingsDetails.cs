/*
 * A plain settings record whose auto-properties mirror AdvancedSettings. It stores values without
 * change detection or forwarding, and its setters raise no notification.
 */
using App.Imaging;

namespace Ixsalin.Core;

public class AdvancedSettingsDetails : SettingsDetailsBase<IAdvancedSettingsDetails>, IAdvancedSettingsDetails
{
	private IxsalinDirectory saveFolder;

	public HistogramAxisType XAxisType { get; set; }

	public HistogramAxisType YAxisType { get; set; }

	public IIxsalinDirectory SaveFolder => saveFolder;

	public string FileName { get; set; }

	public ImageQualityType ImageQuality { get; set; }

	public bool ShowImageQuality { get; set; }

	public bool XFlip { get; set; }

	public bool YFlip { get; set; }

	public bool AddQToFWHM { get; set; }

	public bool ShowToolTips { get; set; }

	public bool CalcImageMovement { get; set; }

	public bool AutoResetStack { get; set; }

	public bool UseOrigCB { get; set; }

	/// <summary>
	/// ShowImageQuality, AddQToFWHM, ShowToolTips and CalcImageMovement start true. AutoResetStack
	/// is never assigned, so it stays false. SaveFolder gets a fresh directory with an empty path.
	/// </summary>
	public AdvancedSettingsDetails()
	{
		XAxisType = HistogramAxisType.Log;
		YAxisType = HistogramAxisType.Log;
		saveFolder = new IxsalinDirectory();
		FileName = string.Empty;
		ImageQuality = ImageQualityType.RawPixels;
		ShowImageQuality = true;
		XFlip = false;
		YFlip = false;
		AddQToFWHM = true;
		ShowToolTips = true;
		CalcImageMovement = true;
		UseOrigCB = false;
	}
}
