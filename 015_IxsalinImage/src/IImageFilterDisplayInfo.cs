/*
 * A switch to use display info, plus the display size it refers to.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageFilterDisplayInfo
	{
		ISetableSmartHandler<bool> UseDisplayInfo { get; }
		ISetableSmartHandler<IxsalinSize> DisplaySize { get; }
	}
}
