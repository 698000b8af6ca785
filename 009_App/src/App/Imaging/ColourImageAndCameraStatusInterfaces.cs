/*
 * Declares colour image contracts that expose red, green and blue pixel stacks, first read-only
 * and then as mutable channels, together with camera settings and status contracts.
 * ICameraSettings2 combines controls, session and camera, and adds cooling and frame-type flags
 * plus a status editor. ICameraStatus offers start, stop, pause and gain along with Updated and
 * Failed events.
 */
using System;
using Ixsalin.Core;

namespace App.Imaging
{
	public interface IColourImage
		: IImage
	{
		IPixelStack Red
		{
			get;
		}

		IPixelStack Green
		{
			get;
		}

		IPixelStack Blue
		{
			get;
		}
	}

	/// <summary>
	/// Adds mutable channel stacks alongside the read-only ones inherited from IColourImage.
	/// </summary>
	public interface IFullColourImage
		: IColourImage, IImage
	{
		IMutablePixelStack RedChannel
		{
			get;
		}

		IMutablePixelStack GreenChannel
		{
			get;
		}

		IMutablePixelStack BlueChannel
		{
			get;
		}
	}

	public interface ICameraSettings2
		: ICameraControls, ICameraSession, ICamera
	{
		IIxsalinDirectory Directory
		{
			get;
		}

		ICameraStatus Editor
		{
			get;
		}

		void Bind(ISettingEditor editor);

		bool IsCoolingEnabled
		{
			get;
			set;
		}

		bool IsAutoExposure
		{
			get;
			set;
		}

		bool IsLogging
		{
			get;
			set;
		}

		bool IsDarkFrame
		{
			get;
			set;
		}

		bool IsFlatFrame
		{
			get;
			set;
		}

	}

	public interface ICameraStatus
	{
		int Temperature
		{
			get;
		}

		int Gain
		{
			get;
		}

		void Start();

		void Stop();

		void Pause();

		void SetGain(int gain);

		IIxsalinDirectory Directory
		{
			get;
		}

		event EventHandler Updated;

		event EventHandler Failed;
	}
}
