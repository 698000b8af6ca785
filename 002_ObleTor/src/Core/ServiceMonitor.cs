/*
 * Keeps the camera service running: Start checks the ArtemisHscService at a fixed interval and
 * starts it whenever the service control manager reports it stopped, until Stop is called.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;

namespace ObleTor.Core
{
    public class ServiceMonitor
    {
        const string MonitoredServiceName = "ArtemisHscService";
        static readonly TimeSpan CheckInterval = TimeSpan.FromSeconds(10);

        readonly ManualResetEvent stopEvent = new ManualResetEvent(false);

        /// <summary>
        /// Blocks, checking the service once per interval, until Stop is called.
        /// </summary>
        public void Start()
        {
            do
            {
                this.CheckService();
            }
            while (!this.stopEvent.WaitOne(CheckInterval));
        }

        public void Stop()
        {
            this.stopEvent.Set();
        }

        private void CheckService()
        {
            try
            {
                using (var controller = new ServiceController(MonitoredServiceName))
                {
                    if (controller.Status == ServiceControllerStatus.Stopped)
                    {
                        controller.Start();
                    }
                }
            }
            catch (Exception e)
            {
                // The service may not be installed, or the monitor may lack the rights to start it;
                // the next check tries again.
                Trace.WriteLine(string.Format("ObleTor: {0}", e.Message));
            }
        }
    }
}
