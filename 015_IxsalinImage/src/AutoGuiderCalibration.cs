/*
 * Holds the auto-guider calibration: how far a one-second pulse moves the image in X and Y on the
 * north-south and west-east axes, the backlash time for each axis, and whether calibration has
 * been done. Each value is a settable smart handler that starts at zero or false, and the set is
 * saved to a settings file. The extension methods pack each axis's X and Y values into a
 * two-element Vector for vector maths.
 */
using System;
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public static class IAutoGuiderCalibrationInfoExtender
	{
		public static Vector GetNSVector(this IAutoGuiderCalibrationInfo info)
		{
			// Element 0 is the X shift and element 1 is the Y shift, both read at the time of the
			// call.
			return new Vector(new double[] { info.NSPulseSecondX.Value, info.NSPulseSecondY.Value });
		}

		public static Vector GetWEVector(this IAutoGuiderCalibrationInfo info)
		{
			return new Vector(new double[] { info.WEPulseSecondX.Value, info.WEPulseSecondY.Value });
		}
	}

	public class AutoGuiderCalibrationInfo : BaseListener, IAutoGuiderCalibrationInfo
	{
		public AutoGuiderCalibrationInfo(string settingsDir)
		{
			HasCalibrated = new SmartHandler<bool>(false);
			NSPulseSecondX = new SmartHandler<double>(0);
			NSPulseSecondY = new SmartHandler<double>(0);
			WEPulseSecondX = new SmartHandler<double>(0);
			WEPulseSecondY = new SmartHandler<double>(0);
			NSPulseBacklash = new SmartHandler<TimeSpan>(TimeSpan.Zero);
			WEPulseBacklash = new SmartHandler<TimeSpan>(TimeSpan.Zero);
			
			AddSaveFile(Path.Combine(settingsDir, "AutoGuiderCalibration.txt"), true);
		}
		
		public ISetableSmartHandler<bool> HasCalibrated
		{
			get;
			private set;
		}

		public ISetableSmartHandler<double> NSPulseSecondX
		{
			get;
			private set;
		}

		public ISetableSmartHandler<double> NSPulseSecondY
		{
			get;
			private set;
		}

		public ISetableSmartHandler<double> WEPulseSecondX
		{
			get;
			private set;
		}

		public ISetableSmartHandler<double> WEPulseSecondY
		{
			get;
			private set;
		}
		public ISetableSmartHandler<TimeSpan> NSPulseBacklash
		{
			get;
			private set;
		}
		public ISetableSmartHandler<TimeSpan> WEPulseBacklash
		{
			get;
			private set;
		}
	}
}
