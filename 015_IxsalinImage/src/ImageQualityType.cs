/*
 * Quality source is raw or blended pixels; RawPixels is the default.
 */
using System.Reflection;

namespace Ixsalin.Image
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public enum ImageQualityType
	{
        RawPixels,
        BlendPixels
	}
}
