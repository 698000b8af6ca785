/*
 * Declares contracts for listing and opening cameras, looking up users, describing items,
 * triggers, alignment state, image statistics, and splitting a region into a grid of sizes.
 * ICameraManager extends ICameraList with session opening, availability checks and exposure.
 * IUserDirectory extends IUpdatable so its user list can be watched. Only interfaces and two enums
 * are declared here, and no behaviour is defined.
 */
using System;
using System.ComponentModel;

namespace App.Imaging
{
	public interface ICameraList
	{
		Ixsalin.Core.IAvailableCamera First
		{
			get;
		}

		Ixsalin.Core.IAvailableCamera Second
		{
			get;
		}

		IItemList<Ixsalin.Core.IAvailableCamera> Cameras
		{
			get;
		}

		event EventHandler CamerasChanged;
	}

	public interface ICameraManager
		: ICameraList
	{
		ICameraSettings2 Status
		{
			get;
		}

		/// <summary>
		/// Open, IsAvailable and SetColourMode all identify the camera by its serial number string.
		/// </summary>
		ICameraSession Open(string serialNumber);

		bool IsAvailable(string serialNumber);

		void SetColourMode(string serialNumber, Ixsalin.Core.CameraColourMode mode);

		void Expose(IExposureCapture capture);

		IFilterPipeline Calibration
		{
			get;
		}
	}

	public interface IPixelFilter
	{
		/// <summary>
		/// The single member takes a user directory plus an email and password and answers with a
		/// bool. Nothing in its signature involves pixels.
		/// </summary>
		bool Filter(IUserDirectory users, string email, string password);
	}

	public interface IUser
	{
		Guid Id
		{
			get;
		}

		string Email
		{
			get;
		}
	}

	public interface IUserDirectory
		: IUpdatable
	{
		IItemList<IUser> Users
		{
			get;
		}
	}

	public interface IDescribed
	{
		string Title
		{
			get;
		}

		string Description
		{
			get;
		}
	}

	public interface ITriggerable
	{
		void Trigger();

		void Cancel();

		bool IsTriggered
		{
			get;
		}

		event EventHandler Triggered;
	}

	public interface IAlignmentStatus
	{
		IPointCollection First
		{
			get;
		}

		IPointCollection Second
		{
			get;
		}

		double Error
		{
			get;
		}

		bool IsAligned
		{
			get;
		}

		double Confidence
		{
			get;
		}

		void Refresh();

		event EventHandler Updated;
	}

	public interface IRegionSizes
	{
		double Low
		{
			get;
		}
		double HalfLow
		{
			get;
		}
		double Middle
		{
			get;
		}
		double HalfHigh
		{
			get;
		}
		double High
		{
			get;
		}
	}

	public interface IRegionGrid
	{
		IRegionSizes Vertical
		{
			get;
		}
		IRegionSizes Horizontal
		{
			get;
		}
	}

	public interface IRegionSplitter
	{
		/// <summary>
		/// Takes the pixel buffer with its width and height, precomputed IPixelStats, and an x, y
		/// position. It returns vertical and horizontal IRegionSizes for that point.
		/// </summary>
		IRegionGrid Split(double[] pixels, int width, int height, IPixelStats stats, int x, int y);
	}

	public interface IExposureRequest
	{

		TimeSpan Duration
		{
			get;
		}

		int Width
		{
			get;
		}

		int Height
		{
			get;
		}
	}

	public interface IImageLoader
	{

		/// <summary>
		/// pixels is passed by ref, so an implementation may replace the caller's array as well as
		/// fill it. scale is 1.0 when omitted.
		/// </summary>
		IImage Load(string path, ref double[] pixels, double scale = 1.0);
	}

	public interface IImageStatistics
	{
		bool HasData
		{
			get;
		}
		int Width
		{
			get;
		}

		int Height
		{
			get;
		}

		int MinimumPixel
		{
			get;
		}

		int MaximumPixel
		{
			get;
		}

		int Count
		{
			get;
		}

		double Mean
		{
			get;
		}

		double Median
		{
			get;
		}

		double StdDev
		{
			get;
		}

		double Sigma
		{
			get;
		}

		int Bins
		{
			get;
		}

		int Peaks
		{
			get;
		}

		double Noise
		{
			get;
		}

		IItemList<IStarIdentifier> Histogram
		{
			get;
		}
	}

	public enum ImageFormat
	{
		Raw,
		Fits,
		Png
	}

	/// <summary>
	/// The enum is int-backed, so Smaller, Equal and Larger take the values 0, 1 and 2 in
	/// declaration order.
	/// </summary>
	public enum AngleOrder
		: int
	{
		Smaller,
		Equal,
		Larger
	}
}
