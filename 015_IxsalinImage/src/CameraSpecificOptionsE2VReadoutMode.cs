/*
 * Typed wrapper over the native readout-mode codes: each of the three static instances registers
 * itself in Values as it is constructed, and implicit conversions map an instance to and from its
 * int code, or to a ushort.
 */
namespace Ixsalin.Image
{
	using System.Collections.Generic;
	using System.Reflection;
	using Ixsalin.Runtime;

	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class CameraSpecificOptionsE2VReadoutMode
	{
		/// <summary>
		/// Values must be declared above the instances, because static fields initialise in textual
		/// order and each constructor adds to it. Converting an int with no registered mode throws
		/// KeyNotFoundException.
		/// </summary>
		public static readonly SortedList<int, CameraSpecificOptionsE2VReadoutMode> Values = new SortedList<int, CameraSpecificOptionsE2VReadoutMode>();
		public static readonly CameraSpecificOptionsE2VReadoutMode LowestNoise = new CameraSpecificOptionsE2VReadoutMode((int)NativeMethods.ReadoutModes.LOWEST_NOISE);
		public static readonly CameraSpecificOptionsE2VReadoutMode LowNoise = new CameraSpecificOptionsE2VReadoutMode((int)NativeMethods.ReadoutModes.LOW_NOISE);
		public static readonly CameraSpecificOptionsE2VReadoutMode Preview = new CameraSpecificOptionsE2VReadoutMode((int)NativeMethods.ReadoutModes.PREVIEW);

		private readonly int Value;

		private CameraSpecificOptionsE2VReadoutMode(int value)
		{
			this.Value = value;
			// Add throws if two modes share a native code.
			Values.Add(value, this);
		}

		public static implicit operator CameraSpecificOptionsE2VReadoutMode(int value)
		{
			return Values[value];
		}

		public static implicit operator int(CameraSpecificOptionsE2VReadoutMode value)
		{
			return value.Value;
		}

		public static implicit operator ushort(CameraSpecificOptionsE2VReadoutMode value)
		{
			return (ushort)value.Value;
		}
		public override string ToString()
		{
			switch(this.Value)
			{
			case (int)NativeMethods.ReadoutModes.LOWEST_NOISE: return "LowestNoise";
			case (int)NativeMethods.ReadoutModes.LOW_NOISE: return "LowNoise";
			case (int)NativeMethods.ReadoutModes.PREVIEW: return "Preview";
			}
			// A value matching none of the cases prints as LowestNoise.
			return "LowestNoise";
		}
	}
}
