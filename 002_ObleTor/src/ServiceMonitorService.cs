/*
 * Runs a ServiceMonitor inside a Windows service: OnStart creates the monitor and launches its
 * Start on a new thread, and OnStop calls Stop on that same instance, so OnStart must run first.
 */
using System.ServiceProcess;
using System.Threading;
using ObleTor.Core;

namespace ObleTor
{
    public partial class ServiceMonitorService : ServiceBase
    {
        Thread mainThread;
        ServiceMonitor serviceMonitor;

        public ServiceMonitorService()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            serviceMonitor = new ServiceMonitor();
            ThreadStart ts = new ThreadStart(Thread_Main);
            // OnStart returns right after this thread starts; the monitor's Start runs here rather
            // than on the service's own start call.
            mainThread = new Thread(ts);
            mainThread.Start();
        }

        protected override void OnStop()
        {
            this.serviceMonitor.Stop();
        }

        private void Thread_Main()
        {
            this.serviceMonitor.Start();
        }
    }
}
