/*
 * Typed wrapper over the native gain/offset preset codes: the four static instances register in
 * Values as they are built, so implicit conversions can turn a code into its shared instance and
 * an instance into its int or ushort code.
 */
namespace Ixsalin.Image
{
	using System.Collections.Generic;
	using System.Reflection;
	using Ixsalin.Runtime;

	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class CameraSpecificOptionsGOPresetMode
	{
		/// <summary>
		/// Must precede the instances, since static initialisers run in textual order and each
		/// constructor inserts itself here. Converting an unregistered int throws
		/// KeyNotFoundException.
		/// </summary>
		public static readonly SortedList<int, CameraSpecificOptionsGOPresetMode> Values = new SortedList<int, CameraSpecificOptionsGOPresetMode>();
		public static readonly CameraSpecificOptionsGOPresetMode Custom = new CameraSpecificOptionsGOPresetMode((int)NativeMethods.GOPresetModes.CUSTOM_GAIN_OFFSET);
		public static readonly CameraSpecificOptionsGOPresetMode Low = new CameraSpecificOptionsGOPresetMode((int)NativeMethods.GOPresetModes.LOW_GAIN);
		public static readonly CameraSpecificOptionsGOPresetMode Med = new CameraSpecificOptionsGOPresetMode((int)NativeMethods.GOPresetModes.MED_GAIN);
		public static readonly CameraSpecificOptionsGOPresetMode High = new CameraSpecificOptionsGOPresetMode((int)NativeMethods.GOPresetModes.HIGH_GAIN);

		private readonly int Value;

		private CameraSpecificOptionsGOPresetMode(int value)
		{
			this.Value = value;
			// A duplicate native code would make Add throw during static initialisation.
			Values.Add(value, this);
		}

		public static implicit operator CameraSpecificOptionsGOPresetMode(int value)
		{
			return Values[value];
		}

		public static implicit operator int(CameraSpecificOptionsGOPresetMode value)
		{
			return value.Value;
		}

		public static implicit operator ushort(CameraSpecificOptionsGOPresetMode value)
		{
			return (ushort)value.Value;
		}
		public override string ToString()
		{
			switch(this.Value)
			{
			case (int)NativeMethods.GOPresetModes.CUSTOM_GAIN_OFFSET: return "Custom";
			case (int)NativeMethods.GOPresetModes.LOW_GAIN: return "Low";
			case (int)NativeMethods.GOPresetModes.MED_GAIN: return "Med";
			case (int)NativeMethods.GOPresetModes.HIGH_GAIN: return "High";
			}
			// A value matching none of the cases prints as Custom.
			return "Custom";
		}
	}
}
