/*
 * Local or remote service choice; None is last, so default(ServiceType) is Local.
 */
namespace ValsaRex.Core
{
	public enum ServiceType
	{
		Local,
		Remote,
		None
	}
}
