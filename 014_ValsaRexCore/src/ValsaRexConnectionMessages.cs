/*
 * Single code 201, named for IValsaRexConnection's StateChanged event.
 */
namespace ValsaRex.Core
{
    public static class ValsaRexConnectionMessages
    {
		public const int StateChanged = 201;    
    }
}
