/*
 * Reports, through a boolean handler, whether an image can be taken.
 */
using Ixsalin.Core;

namespace Ixsalin.Image

{
	public interface IImageTrigger

	{
		ISmartHandler<bool> CanTakeImage { get; }
	}
}
