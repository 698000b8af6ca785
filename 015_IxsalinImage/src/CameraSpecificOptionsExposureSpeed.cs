/*
 * Typed wrapper over the native exposure-speed codes: the four static instances add themselves to
 * Values while being constructed, so an int converts back to its shared instance, and implicit
 * casts give the int or ushort code.
 */
namespace Ixsalin.Image
{
	using System.Collections.Generic;
	using System.Reflection;
	using Ixsalin.Runtime;

	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class CameraSpecificOptionsExposureSpeed
	{
		/// <summary>
		/// Declared before the instances because static initialisers run top to bottom and every
		/// constructor writes here. An int that matches no registered speed throws
		/// KeyNotFoundException when converted.
		/// </summary>
		public static readonly SortedList<int, CameraSpecificOptionsExposureSpeed> Values = new SortedList<int, CameraSpecificOptionsExposureSpeed>();
		public static readonly CameraSpecificOptionsExposureSpeed PowerSave = new CameraSpecificOptionsExposureSpeed((int)NativeMethods.ExposeSpeeds.POWERSAVE);
		public static readonly CameraSpecificOptionsExposureSpeed Normal = new CameraSpecificOptionsExposureSpeed((int)NativeMethods.ExposeSpeeds.NORMAL);
		public static readonly CameraSpecificOptionsExposureSpeed Fast = new CameraSpecificOptionsExposureSpeed((int)NativeMethods.ExposeSpeeds.FAST);
		public static readonly CameraSpecificOptionsExposureSpeed Auto = new CameraSpecificOptionsExposureSpeed((int)NativeMethods.ExposeSpeeds.AUTO);

		private readonly int Value;

		private CameraSpecificOptionsExposureSpeed(int value)
		{
			this.Value = value;
			// Two speeds with the same native code would make Add throw during static
			// initialisation.
			Values.Add(value, this);
		}

		public static implicit operator CameraSpecificOptionsExposureSpeed(int value)
		{
			return Values[value];
		}

		public static implicit operator int(CameraSpecificOptionsExposureSpeed value)
		{
			return value.Value;
		}

		public static implicit operator ushort(CameraSpecificOptionsExposureSpeed value)
		{
			return (ushort)value.Value;
		}
		public override string ToString()
		{
			switch(this.Value)
			{
			case (int)NativeMethods.ExposeSpeeds.POWERSAVE: return "PowerSave";
			case (int)NativeMethods.ExposeSpeeds.NORMAL: return "Normal";
			case (int)NativeMethods.ExposeSpeeds.FAST: return "Fast";
			case (int)NativeMethods.ExposeSpeeds.AUTO: return "Auto";
			}
			// A value matching none of the cases prints as PowerSave.
			return "PowerSave";
		}
	}
}
