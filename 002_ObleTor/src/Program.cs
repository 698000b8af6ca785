/*
 * Entry point that passes one ServiceMonitorService instance to ServiceBase.Run, which hands it to
 * the Windows service control manager.
 */
using System.ServiceProcess;

namespace ObleTor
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
				new ServiceMonitorService()
			};
            ServiceBase.Run(ServicesToRun);

        }
    }
}
