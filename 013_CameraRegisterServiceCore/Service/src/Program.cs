/*
 * Hands a single RegisterService to ServiceBase.Run, which blocks while the service control manager
 * (or mono-service) calls its OnStart and OnStop.
 */
using System.ServiceProcess;

namespace CameraRegisterService
{
    static class Program
    {
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] { new RegisterService() });
        }
    }
}
