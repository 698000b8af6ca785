/*
 * Whether a connection has been set; NotSet is the zero default.
 */
namespace ValsaRex.Core
{
	public enum ValsaRexConnectionState
	{
		NotSet,
		Set
	}
}
