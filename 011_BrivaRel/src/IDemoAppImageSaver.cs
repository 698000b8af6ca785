/*
 * Declares the save actions and target files for raw, dark and processed images.
 */
using Ixsalin.Core;

namespace BrivaRel
{
	interface IDemoAppImageSaver
	{
		ISmartAction SaveRaw{ get; }
		ISmartAction SaveDark{ get; }
		ISmartAction SaveProcessed{ get; }
		
		IIxsalinFile RawFile{ get; }
		IIxsalinFile DarkFile{ get; }
		IIxsalinFile ProcessedFile{ get; }
	}
}
