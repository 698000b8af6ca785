/*
 * Image display settings: auto range on or off with its calculator type, an NmrSD range, a
 * bound-to-range switch, the colour balance calculator type, and saturation and brightness ranges.
 */
using Ixsalin.Core;
using System.Reflection;

namespace Ixsalin.Image
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public interface IImageSettingsDetails
	{
		ISetableSmartHandler<bool> AutoRange { get; }
		ISetableSmartHandler<AutoRangeCalculatorType> AutoRangeType { get; }
		ISmartRangeDouble NmrSD { get; }
		ISetableSmartHandler<bool> BoundToRange { get; }
		ISetableSmartHandler<AutoColourBalanceCalculatorType> ColourBalType { get; }
		ISmartRangeInt Saturation { get; }
		ISmartRangeInt Brightness { get; }
	}
}
