/*
 * Derives the effective gain and offset from camera options: the selected preset mode decides
 * whether the custom values or the low, medium or high preset supplies them.
 */
namespace Ixsalin.Image
{
	using Ixsalin.Core;
	using Ixsalin.Runtime;

	public static class ICameraSpecificOptionsExtender
	{
		/// <summary>
		/// Returns null when the mode matches no known preset or the chosen source has no value.
		/// Example: in HIGH_GAIN mode the result is GOPresetHigh's gain.
		/// </summary>
		public static ushort? Gain(this ICameraSpecificOptions options)
		{
			switch(options.GOPresetMode.Value.Value)
			{
			case (ushort)NativeMethods.GOPresetModes.CUSTOM_GAIN_OFFSET:
				return options.CustomGain.GetNullableValue();
			case (ushort)NativeMethods.GOPresetModes.LOW_GAIN:
				return options.GOPresetLow.GetNullableGain();
			case (ushort)NativeMethods.GOPresetModes.MED_GAIN:
				return options.GOPresetMed.GetNullableGain();
			case (ushort)NativeMethods.GOPresetModes.HIGH_GAIN:
				return options.GOPresetHigh.GetNullableGain();
			}
			return null;
		}

		/// <summary>
		/// Mirrors Gain, taking the offset from the same source the mode selects.
		/// </summary>
		public static ushort? Offset(this ICameraSpecificOptions options)
		{
			switch(options.GOPresetMode.Value.Value)
			{
			case (ushort)NativeMethods.GOPresetModes.CUSTOM_GAIN_OFFSET:
				return options.CustomOffset.GetNullableValue();
			case (ushort)NativeMethods.GOPresetModes.LOW_GAIN:
				return options.GOPresetLow.GetNullableOffset();
			case (ushort)NativeMethods.GOPresetModes.MED_GAIN:
				return options.GOPresetMed.GetNullableOffset();
			case (ushort)NativeMethods.GOPresetModes.HIGH_GAIN:
				return options.GOPresetHigh.GetNullableOffset();
			}
			return null;
		}
	}
}
