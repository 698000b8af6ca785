/*
 * Declares work-running contracts, where a batch runner executes a list of IRunnable items and a
 * factory creates runners, and a layered camera chain. ICamera exposes identity, binning,
 * calibration and events. ICameraSession adds connection and exposure, and ICameraControls adds
 * cooling, colour mode and capture. ICameraController drives a capture run whose setters report
 * success as a bool. ICameraSelector hands controllers out, releases them and assigns them by
 * serial number.
 */
using System;
using Ixsalin.Core;

namespace App.Imaging
{
	public interface IRunnable
	{
		void Run();
	}

	public interface IBatchRunner
	{
		void Execute(IItemList<IRunnable> runnables);
	}

	public interface IRunnerFactory
	{
		IBatchRunner Create();
	}

	public interface ICamera
	{
		BinningMode Binning
		{
			get;
		}

		event EventHandler StatusChanged;

		/// <summary>
		/// ImageChangedHandler passes the new IImage directly instead of a sender and EventArgs.
		/// </summary>
		event ImageChangedHandler ImageReady;

		string SerialNumber
		{
			get;
		}

		CameraColourMode ColourMode
		{
			get;
		}

		ICameraDetails Details
		{
			get;
		}

		IFilterPipeline Calibration
		{
			get;
		}
	}

	public interface ICameraSession
		: ICamera
	{
		bool Connect();


		void Disconnect();

		void StartExposure(IExposureRequest request);

		void AbortExposure();
	}

	public interface ICameraControls
		: ICameraSession, ICamera
	{
		void Cool();

		void Warm();

		void StopCooling();

		void SetColourMode(CameraColourMode mode);

		void Expose(IExposureCapture capture);
	}

	public interface ICameraController
	{
		int Index
		{
			get;
		}

		void Start();

		void Stop();

		void Pause();

		void Resume();

		void Abort();

		bool SetExposureTime(System.TimeSpan time);

		bool SetFrameCount(int count);

		bool SetInterval(int interval);

		bool SetCamera(ICameraSession camera);

		ICamera Camera
		{
			get;
		}

		event EventHandler CameraChanged;

		CameraControlStatus Status
		{
			get;
		}

		event EventHandler StatusChanged;

		System.TimeSpan ExposureTime
		{
			get;
		}

		event EventHandler ExposureTimeChanged;

		int FrameCount
		{
			get;
		}

		int FramesTaken
		{
			get;
		}

		event EventHandler FramesChanged;

		System.TimeSpan RemainingTime
		{
			get;
		}

		double Progress
		{
			get;
		}

		event EventHandler ProgressChanged;
	}

	public interface ICameraSelector
	{
		ICameraController Select();

		bool Release(ICameraController controller);

		bool Assign(ICameraController controller, string serialNumber);
	}

	/// <summary>
	/// Bin1 through Bin4 take the values 0 through 3, so each value is one less than the digit in
	/// its name.
	/// </summary>
	public enum BinningMode
	{
		Bin1,
		Bin2,
		Bin3,
		Bin4
	}

	public delegate void ImageChangedHandler(IImage image);
}
