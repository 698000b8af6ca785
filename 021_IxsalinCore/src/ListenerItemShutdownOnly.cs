/*
 * Adapts an IShutdown to IListenerItem; Shutdown forwards the call to the wrapped object and adds
 * nothing else.
 */
namespace Ixsalin.Core
{
    public class ListenerItemShutdownOnly : IListenerItem
    {
        private IShutdown shutdown;
        public ListenerItemShutdownOnly(IShutdown shutdown)
        {
            this.shutdown = shutdown;
        }

        #region IListenerItem Members

        public void Shutdown()
        {
            this.shutdown.Shutdown();
        }

        #endregion
    }
}
