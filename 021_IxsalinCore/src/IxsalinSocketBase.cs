/*
 * Base for connection-aware timed components: subclasses report connection changes through
 * SetIsConnected, and other code observes them through the read-only IsConnected handler.
 */
namespace Ixsalin.Core
{
    public class IxsalinSocketBase : BaseTimeListener
    {
        SmartHandler<bool> isConnected;

        protected IxsalinSocketBase(ITimingHelper timing) :
            base(timing)
        {
            this.isConnected = new SmartHandler<bool>();
        }

        protected void SetIsConnected(bool value)
        {
            isConnected.Value = value;
        }

        public ISmartHandler<bool> IsConnected
        {
            get { return isConnected; }
        }
    }
}
