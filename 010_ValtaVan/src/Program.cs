/*
 * Reinstalls a Windows service and then starts its client program, taking the install root
 * directory as the first argument. Main always uninstalls first: it kills the running client,
 * uninstalls the service assembly through ManagedInstallerClass, and kills leftover service
 * processes if that succeeds. Unless -U is given, it then installs the service again and starts
 * the client. With -P it waits for input before exiting.
 */
using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.Text;

namespace ValtaVan
{
    class Program
    {
        static void Main(string[] args)
        {
            var l = args.Length;

            // Without a root directory there are no paths to build, so it prints Done and exits
            // with exit code zero.
            if (args.Length < 1)
            {
                Console.WriteLine("Done");
                return;
            }

            var install = true;
            var needPause = false;

            var argsInstall = new StringBuilder();
            // Options start at index 1 because index 0 is the root; ToUpper makes matching
            // case-insensitive, so -u and -p also work.
            for (var i = 1; i < l; ++i)
            {
                var arg = args[i];
                if (arg[0] == '-')
                {
                    switch (arg.ToUpper())
                    {
                        case "-U":
                            install = false;
                            break;
                        case "-P":
                            needPause = true;
                            break;
                        default:
                            argsInstall.Append(arg);
                            break;
                    }
                }
                else
                {
                    argsInstall.Append(arg);
                    argsInstall.Append(' ');
                }
            }

            // For example, root C:\App gives C:\App\Service\BraroTro.exe and
            // C:\App\Client\ValsaRex.exe.
            var fullPath = string.Format("{0}\\Service\\BraroTro.exe", args[0]);
            var fullPathApp = string.Format("{0}\\Client\\ValsaRex.exe", args[0]);

            Console.WriteLine(string.Format("Uninstalling: {0}", args[0]));
            // The client is killed before the uninstall, while the service process is killed only
            // after a successful uninstall. A failed uninstall is printed but does not stop the
            // install below.
            KillProcessesByName("ValsaRex");
            try
            {
                ManagedInstallerClass.InstallHelper(new String[] { "/u", fullPath });
                Console.WriteLine("\tSuccess Uninstall!!!");
                KillProcessesByName("BraroTro");
            }
            catch (Exception ex)
            {
                Console.WriteLine("\tFailed!!!");
                Console.WriteLine(ex.Message);
            }
            
            if (args.Length > 1 && args[1].ToUpper() == "-U")
            {
                install = false;
            }
            if (!install)
            {
                Console.WriteLine("Done");
                if (needPause)
                {
                    Console.Read();
                }
                return;
            }

            Console.WriteLine(string.Format("Installing:\t{0}",args[0]));
            try
            {
                ManagedInstallerClass.InstallHelper(new String[] { fullPath });
                Console.WriteLine("\tSuccess!!!");
            }
            catch (Exception ex)
            {
                Console.WriteLine("\tFailed!!!");
                Console.WriteLine(ex.Message);
                // Exit code 1 reports the failed install, yet the client is still started below.
                Environment.ExitCode = 1;
            }

            var p = new Process();
            p.StartInfo.FileName = fullPathApp;
            p.Start();




            Console.WriteLine("Done");
            if (needPause)
            {
                Console.Read();
            }
        }

        static private void KillProcessesByName(string name)
        {
            var processes = Process.GetProcessesByName(name);
            Console.WriteLine(string.Format("Killing {0} ({1})", name,processes.Length));
            // A failed kill, such as for a process that has already exited, is printed and skipped
            // so the remaining processes are still killed.
            foreach (var p in processes)
            {
                try
                {
                    p.Kill();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }
        }
    }
}
