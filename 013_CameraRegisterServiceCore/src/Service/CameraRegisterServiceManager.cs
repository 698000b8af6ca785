/*
 * Wires the service together: it creates the single app, opens the server socket on the shared
 * port, and installs a factory so each client connection gets its own server object over that same
 * app.
 */
using Ixsalin.Core;
using CameraRegisterService.Core.Defn;


namespace CameraRegisterService.Core.Service
{
    public class CameraRegisterServiceManager : BaseTimeListener
    {
        private ITimingHelper timing;
        private ServerSocket serverSocket;
        private CameraRegisterApp app;

        public CameraRegisterServiceManager(ITimingHelper timing)
            : base(timing)
        {
            this.timing = timing;
            this.app = new CameraRegisterApp(timing);
            this.serverSocket = this.AddChild(new ServerSocket(timing));
            this.serverSocket.TryOpen(ConnectionIDs.ServicePortID);
            this.serverSocket.SetAppFactory(new CameraRegisterAppServerFactory(app));
        }
    }
}
