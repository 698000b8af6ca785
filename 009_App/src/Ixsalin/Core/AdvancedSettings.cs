/*
 * Holds the advanced display and saving options: histogram axis types, save folder, file name,
 * image quality, the two flips and several flags. Values stored in fields change through
 * UpdateStruct or UpdateString. These skip equal values, and otherwise assign the value and call
 * sj. A change to ImageQuality also raises ImageQualityChanged. Five flags have no field of their
 * own and forward to the stacking settings, the colour balancer or the static ToolTipHelper, so
 * they bypass that change check.
 */
using System;
using App.Imaging;

namespace Ixsalin.Core;

public class AdvancedSettings : SettingsBase<IAdvancedSettingsDetails>, IAdvancedSettingsHost, IAdvancedSettingsDetails, ISettings
{
	private ICameraManager cameraList;

	private IFilterPipeline debayer;

	private IStackingSettings imageStacker;

	private ColourBalancer colourBalance;

	private HistogramAxisType xAxisType;

	private HistogramAxisType yAxisType;

	private IxsalinDirectory saveFolder;

	private string fileName;

	private ImageQualityType imageQuality;

	private bool showImageQuality;

	private bool xFlip;

	private bool yFlip;

	public event EventHandler ImageQualityChanged;

	public HistogramAxisType XAxisType
	{
		get
		{
			return xAxisType;
		}
		set
		{
			_ = UpdateStruct(ref xAxisType, value);
		}
	}

	public HistogramAxisType YAxisType
	{
		get
		{
			return yAxisType;
		}
		set
		{
			_ = UpdateStruct(ref yAxisType, value);
		}
	}

	public IIxsalinDirectory SaveFolder => saveFolder;

	public string FileName
	{
		get
		{
			return fileName;
		}
		set
		{
			UpdateString(ref fileName, value);
		}
	}

	private void SetImageQuality(ImageQualityType value)
	{
		// The event fires only when UpdateStruct reports an actual change, so setting the same
		// quality twice raises nothing.
		if (UpdateStruct(ref imageQuality, value))
		{
			FireImageQualityChanged();
		}
	}

	private void FireImageQualityChanged()
	{
		DefaultAction.bsd(ImageQualityChanged, this);
	}

	public ImageQualityType ImageQuality
	{
		get
		{
			return imageQuality;
		}
		set
		{
			SetImageQuality(value);
		}
	}

	public bool ShowImageQuality
	{
		get
		{
			return showImageQuality;
		}
		set
		{
			_ = UpdateStruct(ref showImageQuality, value);
		}
	}

	public bool XFlip
	{
		get
		{
			return xFlip;
		}
		set
		{
			UpdateStruct(ref xFlip, value);
		}
	}

	public bool YFlip
	{
		get
		{
			return yFlip;
		}
		set
		{
			_ = UpdateStruct(ref yFlip, value);
		}
	}

	/// <summary>
	/// Reads and writes imageStacker.AutoAdjust directly. This class calls no sj and raises no
	/// event for it.
	/// </summary>
	public bool AddQToFWHM
	{
		get
		{
			return imageStacker.AutoAdjust;
		}
		set
		{
			imageStacker.AutoAdjust = value;
		}
	}

	public bool ShowToolTips
	{
		get
		{
			return ToolTipHelper.ShowToolTips;
		}
		set
		{
			ToolTipHelper.ShowToolTips = value;
		}
	}

	public bool CalcImageMovement
	{
		get
		{
			return imageStacker.SaveRaw;
		}
		set
		{
			imageStacker.SaveRaw = value;
		}
	}

	public bool AutoResetStack
	{
		get
		{
			return imageStacker.ShowGrid;
		}
		set
		{
			imageStacker.ShowGrid = value;
		}
	}

	public bool UseOrigCB
	{
		get
		{
			return colourBalance.IsCalibrated;
		}
		set
		{
			colourBalance.IsCalibrated = value;
		}
	}

	/// <summary>
	/// Fields are assigned directly, not through the properties, so construction calls no sj and
	/// fires no ImageQualityChanged. ShowImageQuality starts false here but true in
	/// AdvancedSettingsDetails.
	/// </summary>
	public AdvancedSettings(ICameraManager cameraList, IFilterPipeline debayer, IStackingSettings imageStacker, ColourBalancer colourBalance)
	{
		this.cameraList = cameraList;
		this.debayer = debayer;
		this.imageStacker = imageStacker;
		this.colourBalance = colourBalance;
		xAxisType = HistogramAxisType.Log;
		yAxisType = HistogramAxisType.Log;
		saveFolder = new IxsalinDirectory();
		fileName = string.Empty;
		imageQuality = ImageQualityType.RawPixels;
		showImageQuality = false;
		xFlip = false;
		yFlip = false;
	}
}
