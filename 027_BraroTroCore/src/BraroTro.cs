using Ixsalin.Core;
using ValsaRex.Core;
using BraroTro.Core.App;
using BraroTro.Server;

namespace BraroTro.Core
{
    public class BraroTro
    {
        private BraroTroApp app;
        private ServerSocket serverSocket;
        private ITimingHelper timingHelper;

        public BraroTro(ITimingHelper timingHelper)
        {
            this.timingHelper = timingHelper;
            app = new BraroTroApp(timingHelper);
            serverSocket = new ServerSocket(timingHelper);
            serverSocket.TryOpen(1720);
            serverSocket.SetAppFactory(new ValsaRexServerClientAppFactory(app));
        }
    }
}
