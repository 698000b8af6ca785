/*
 * Message code 101, named for IRemoteManager's StateUpdated event, is the class's only code.
 */
namespace ValsaRex.Core
{
    public static class RemoteManagerMessages
    {
		public const int StateUpdated = 101;
    }
}
