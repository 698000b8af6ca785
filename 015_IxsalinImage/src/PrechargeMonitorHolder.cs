/*
 * Gives a steady front for whichever IPrechargeMonitor is current. Each of the three holders is
 * pointed at the matching handler of the monitor passed to Set, so consumers can keep references
 * while the monitor changes. Set(null), which Clear uses, detaches all three.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PrechargeMonitorHolder : IPrechargeMonitor
    {
        SmartHandlerHolder<bool> hasPrechargeMonitor;
        SmartHandlerHolder<int> precharge;
        SmartSettableHandlerHolder<bool> allowUpdates;

        public PrechargeMonitorHolder()
        {
            hasPrechargeMonitor = new SmartHandlerHolder<bool>();
            precharge = new SmartHandlerHolder<int>();
            allowUpdates = new SmartSettableHandlerHolder<bool>(false);
        }

        public void Clear()
        {
            Set(null);
        }

        public void Set(IPrechargeMonitor prechargeMonitor)
        {
            // A null monitor clears all three holders and returns before any handler is read from
            // it.
            if (prechargeMonitor == null)
            {
                hasPrechargeMonitor.Clear();
                precharge.Clear();
                allowUpdates.Clear();
                return;
            }
            hasPrechargeMonitor.SetHandler(prechargeMonitor.HasPrechargeMonitor);
            precharge.SetHandler(prechargeMonitor.Precharge);
            allowUpdates.SetHandler(prechargeMonitor.AllowUpdates);
        }

        public ISmartHandler<bool> HasPrechargeMonitor { get { return hasPrechargeMonitor; } }
        public ISmartHandler<int> Precharge { get { return precharge; } }
        public ISetableSmartHandler<bool> AllowUpdates { get { return allowUpdates; } }
    }
}
