/*
 * Extends IValsaRexApp with IsConnected, a bool exposed through ISmartHandler.
 */
using Ixsalin.Core;

namespace ValsaRex.Core
{
    public interface IValsaRexClientApp : IValsaRexApp
    {
        ISmartHandler<bool> IsConnected { get; }
    }
}
