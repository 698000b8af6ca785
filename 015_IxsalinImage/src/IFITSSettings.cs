/*
 * Settings for an optional file-name prefix: a switch to turn it on and the prefix text itself.
 */
using Ixsalin.Core;
using System.Reflection;

namespace Ixsalin.Image
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public interface IFITSSettings
	{
		ISetableSmartHandler<bool> UseFilePrefix { get; }
		
		ISetableSmartHandler<string> FilePrefix { get; }
	}
}
