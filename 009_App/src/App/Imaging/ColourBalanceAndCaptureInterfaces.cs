/*
 * Declares contracts for value sources that report a minimum, maximum and average with a Changed
 * event, for capture sinks fed with camera frames, for frame bounds, and for colour balance.
 * IColourBalance exposes read-only per-channel offset and stretch values. IColourBalanceView
 * re-declares all six with setters and adds Updated, and ColourBalancer builds on that with
 * calibration from an image. IStarProcessor and IBalanceControl layer processing and enabling on
 * top of IChangeSource.
 */
using System;
using Ixsalin.Core;

namespace App.Imaging
{
	public interface IChangeSource
	{
		double Minimum
		{
			get;
		}

		double Maximum
		{
			get;
		}

		double Average
		{
			get;
		}

		event EventHandler Changed;
	}

	public interface IStarProcessor
		: IChangeSource
	{
		void Process(IPixelStats stats, IFrameInfo frame);
	}

	public interface IBalanceControl
		: IStarProcessor, IChangeSource
	{
		IValueSetting Settings
		{
			get;
		}

		bool IsEnabled
		{
			get;
			set;
		}
	}

	public interface IExposureCapture
	{
		/// <summary>
		/// flag is a nullable bool, so implementations must handle a third, unset state besides
		/// true and false.
		/// </summary>
		void Capture(ICameraFrame frame, double[] pixels, bool? flag);
		void Reset();
	}

	/// <summary>
	/// Despite its name, this is an interface. It extends IExposureCapture with a settable
	/// connection flag and a directory that announces changes.
	/// </summary>
	public interface SaverBase
		: IExposureCapture
	{
		bool IsConnected
		{
			get;
			set;
		}

		IIxsalinDirectory Directory
		{
			get;
		}

		event EventHandler DirectoryChanged;
	}

	public interface IFrameBounds
	{
		int Left
		{
			get;
			set;
		}

		int Top
		{
			get;
			set;
		}

		int Right
		{
			get;
			set;
		}

		int Bottom
		{
			get;
			set;
		}

		void Configure(bool enabled, int width, int height);
	}

	public interface IColourBalance
	{
		double RedOffset
		{
			get;
		}

		double RedStretch
		{
			get;
		}

		double GreenOffset
		{
			get;
		}

		double GreenStretch
		{
			get;
		}

		double BlueOffset
		{
			get;
		}

		double BlueStretch
		{
			get;
		}
	}

	public interface IColourBalanceView
		: IColourBalance
	{
		new double RedOffset { get; set; }

		new double RedStretch { get; set; }

		new double GreenOffset { get; set; }

		new double GreenStretch { get; set; }

		new double BlueOffset { get; set; }

		new double BlueStretch { get; set; }

		event EventHandler Updated;
	}

	public interface ColourBalancer
		: IColourBalanceView, IColourBalance
	{
		void Calibrate(IImage image);

		bool IsCalibrated
		{
			get;
			set;
		}

		AutoColourBalanceCalculatorType CalculatorType
		{
			get;
			set;
		}
	}

	public interface IColourCorrector
		: IColourBalance
	{
		void Correct(IColourImage image);
	}
}
