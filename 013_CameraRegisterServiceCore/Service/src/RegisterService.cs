/*
 * Hosts the camera registration service: OnStart creates the timing helper and the
 * CameraRegisterServiceManager (which opens port 1721 for the clients) and starts the timing;
 * OnStop stops the timing and shuts the manager down.
 */
using System.ServiceProcess;
using CameraRegisterService.Core.Service;
using Ixsalin.Core;

namespace CameraRegisterService
{
    public class RegisterService : ServiceBase
    {
        private ITimingHelperManager timing;
        private CameraRegisterServiceManager manager;

        public RegisterService()
        {
            ServiceName = "CameraRegisterService";
        }

        protected override void OnStart(string[] args)
        {
            timing = TimingHelperFactory.Create(100);
            manager = new CameraRegisterServiceManager(timing);
            timing.Start();
        }

        protected override void OnStop()
        {
            timing.Stop();
            manager.Shutdown();
        }
    }
}
