/*
 * Exposes a filter wheel reached through an external connection as one read-only property.
 */
namespace Ixsalin.Image
{
	public interface IExternalFilterWheelConnection
	{
		IFilterWheel ExternalFilterWheel { get; }
	}
}
