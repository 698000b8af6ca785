/*
 * Holds the single Resize action for the image control.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageControlActions
	{
		ISmartAction Resize { get; }		
	}
}
