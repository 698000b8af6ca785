/*
 * Hands a single BraroTroService to ServiceBase.Run, which blocks while the service control manager
 * (or mono-service) calls its OnStart and OnStop.
 */
using System.ServiceProcess;

namespace BraroTroHost
{
    static class Program
    {
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] { new BraroTroService() });
        }
    }
}
