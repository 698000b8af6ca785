/*
 * Stacking settings in two layers. The details interface holds plain values and range details. The
 * full interface adds ResetStacking, settings and update behaviour, and redeclares StackLimit and
 * FWHMRejectLevel as range controls, hiding the details' versions.
 */
using Ixsalin.Core;
using System.Reflection;

namespace Ixsalin.Image
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public interface IImageStackingSettings : IImageStackingSettingsDetails, ISettings, ISimpleUpdatable
	{
		void ResetStacking();
		IRangeValueControl StackLimit { get; }	
		IRangeValueControl FWHMRejectLevel { get; }
	}
	
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public interface IImageStackingSettingsDetails
	{
		bool StackImage { get; set; }
		bool InfiniteStacking { get; set; }
		IRangeDetails StackLimit { get; }
		PixelCombineType PixelCombineType { get; set; }
		bool RejectFWHM { get; set; }
		IRangeDetails FWHMRejectLevel { get; }
			
	}
}
