/*
 * Shared IPrechargeMonitor for cameras without a precharge monitor. HasPrechargeMonitor is
 * AlwaysFalse, while Precharge and AllowUpdates are plain handlers, built without initial values,
 * that nothing here updates or reads.
 */
using Ixsalin.Core;
namespace Ixsalin.Image
{
    public class PrechargeMonitorEmpty : IPrechargeMonitor
    {
        private static IPrechargeMonitor empty = new PrechargeMonitorEmpty();
        public static IPrechargeMonitor Empty
        {
            get { return empty; }
        }

        public PrechargeMonitorEmpty()
        {
            this.Precharge = new SmartHandler<int>();
            this.AllowUpdates = new SmartHandler<bool>();
        }

        public ISmartHandler<bool> HasPrechargeMonitor
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISmartHandler<int> Precharge
        {
            get;
            private set;
        }

        public ISetableSmartHandler<bool> AllowUpdates
        {
            get;
            private set;
        }
    }
}
