/*
 * Read-only image control size, with an editor interface that adds SetSize to change it.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public interface IImageControlInfo
	{
		ISmartHandler<IxsalinSize> Size { get; }
	}
	public interface IImageControlInfoEditor : IImageControlInfo
	{
		void SetSize(IxsalinSize size);
	}
}
