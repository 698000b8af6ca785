/*
 * Hands a single ArtemisService to ServiceBase.Run, which blocks while the service control manager
 * calls its OnStart and OnStop.
 */
using System.ServiceProcess;

namespace ArtemisHscService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;

            ServicesToRun = new ServiceBase[] 
            { 
                new ArtemisService() 
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
