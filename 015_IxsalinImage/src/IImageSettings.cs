using Ixsalin.Core;
using System.Reflection;

namespace Ixsalin.Image
{
	/// <summary>
	/// The live image display settings (auto range, stretch bounds, colour balance type, saturation and brightness),
	/// backed by the image filters; they can be set from a copy of their details.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public interface IImageSettings : IImageSettingsDetails
	{
		void SetFrom(IImageSettingsDetails details);
	}
}
