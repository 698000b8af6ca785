/*
 * Reinstalls a Windows service from a base folder given as the first argument. It kills any
 * running client process, uninstalls the service with the managed installer, and then installs it
 * again unless uninstall-only was requested. Later arguments are scanned case-insensitively for -U
 * (uninstall only) and -P (wait for a key before exiting). A failed uninstall is only reported, so
 * the install still runs, while a failed install sets exit code 1.
 */
using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace CameraRegisterInstaller
{
    class Program
    {
        static void Main(string[] args)
        {
            int N = args.Length;
            // With no arguments there is no base folder, so nothing is done and the exit code
            // stays 0.
            if (args.Length < 1)
            {
                Console.WriteLine("Done");
                return;
            }
            bool bInstallService = true;
            bool bPause = false;
            StringBuilder sConfig = new StringBuilder();
            // Starts at 1 because args[0] is the base folder, not an option.
            for (var i = 1; i < N; i++)
            {
                // string for csr register client
                String sParam = args[i];
                if (sParam[0] == '-')
                {
                    // options uninstall(-u), pause(-p)
                    switch (sParam.ToUpper())
                    {
                        case "-U": //uninstall only
                            bInstallService = false;
                            break;
                        case "-P": //option for pausing  
                            bPause = true;
                            break;
                        // Unrecognized dash options are appended without a trailing space, unlike
                        // plain parameters, so they run into the next token.
                        default:
                            sConfig.Append(sParam);
                            break;
                    }
                }
                else
                {
                    // paramters for csr register client
                    sConfig.Append(sParam);
                    sConfig.Append(' ');
                }
            }

            // Both executables sit in fixed subfolders of the base folder; for example "C:\App"
            // gives "C:\App\Service\CameraRegisterService.exe".
            String sPathCameraRegisterService = String.Format("{0}\\Service\\CameraRegisterService.exe", args[0]);
            String sPathCameraRegisterClient = String.Format("{0}\\Client\\CameraRegisterClient.exe", args[0]);

            // uninstall
            Console.WriteLine(String.Format("Uninstalling: {0}", args[0]));
            //Kill existing client
            KillProcessesByName("CameraRegisterClient");
            // Uninstall runs on every call, including a plain install, so the install step always
            // starts from an unregistered service.
            try
            {
                ManagedInstallerClass.InstallHelper(new String[] { "/u", sPathCameraRegisterService });
                Console.WriteLine("\tSuccess Uninstall!!!");
                // The service process is killed only after a successful uninstall; a failed
                // uninstall leaves it running.
                KillProcessesByName("CameraRegisterService");
            }
            catch (Exception e)
            {
                // The exit code is not set here, so a machine with no previous install still goes
                // on to the install step.
                Console.WriteLine("\tFailed!!!");
                Console.WriteLine(e.Message);
            }

            if (args.Length > 1 && args[1].ToUpper() == "-U")
            {
                //UnInstallOnly
                bInstallService = false;
            }
            if (!bInstallService)
            {
                Console.WriteLine("Done");
                if (bPause)
                    Console.Read();
                return;
            }

            // install
            Console.WriteLine(String.Format("Installing:\t{0}", args[0]));
            try
            {
                ManagedInstallerClass.InstallHelper(new String[] { sPathCameraRegisterService });
                Console.WriteLine("\tSuccess!!!");
            }
            catch (Exception e)
            {
                Console.WriteLine("\tFailed!!!");
                Console.WriteLine(e.Message);
                Environment.ExitCode = 1;
            }

            Console.WriteLine("Done");
            if (bPause)
                Console.Read();
        }

        /// <summary>
        /// Kills each running process with the given name, passed without the .exe extension; if
        /// one kill throws, the error is printed and the remaining processes are still attempted.
        /// </summary>
        static private void KillProcessesByName(String name)
        {
            Process[] processes;
            processes = Process.GetProcessesByName(name);
            Console.WriteLine(String.Format("Killing {0} ({1})", name, processes.Length));
            foreach (Process p in processes)
            {
                try
                {
                    p.Kill();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
        }
    }
}
