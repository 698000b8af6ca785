/*
 * Hosts the remote-camera link service: OnStart creates the timing helper and BraroTro.Core.BraroTro
 * (which builds the app and opens port 1720 for the ValsaRex clients) and starts the timing;
 * OnStop stops the timing.
 */
using System.ServiceProcess;
using Ixsalin.Core;

namespace BraroTroHost
{
    public class BraroTroService : ServiceBase
    {
        private ITimingHelperManager timing;
        private BraroTro.Core.BraroTro braroTro;

        public BraroTroService()
        {
            ServiceName = "BraroTro";
        }

        protected override void OnStart(string[] args)
        {
            timing = TimingHelperFactory.Create(100);
            braroTro = new BraroTro.Core.BraroTro(timing);
            timing.Start();
        }

        protected override void OnStop()
        {
            timing.Stop();
        }
    }
}
