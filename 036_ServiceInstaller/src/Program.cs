/*
 * Reinstalls a .NET service assembly from the command line. It uninstalls the assembly with the
 * installer helper, kills running processes named after the file, then installs it again unless -U
 * was given. The assembly path is the first argument not starting with '-', or else the first
 * argument. -P waits for console input before exiting.
 */
using System;
using System.Linq;
using System.Text;
using System.Configuration.Install;
using System.IO;

namespace ServiceInstaller
{
    class Program
    {
        static void Main(string[] args)
        {
            int nLength = args.Length;
            if (args.Length < 1)
            {
                Console.WriteLine("Done");
                return;
            }
            bool install = true;
            bool pause = false;
            StringBuilder arglist = new StringBuilder();
            for (int i = 0; i < nLength; i++)
            {
                string arg = args[i];
                if (arg[0] == '-')
                {
                    // Flags match case-insensitively, so -u and -p also work.
                    switch (arg.ToUpper())
                    {
                        case "-U":
                            install = false;
                            continue;
                        case "-P":
                            pause = true;
                            continue;
                    }
                    arglist.Append(arg);
                    continue;
                }

                arglist.Append(arg);
                arglist.Append(' ');
            }            
            Console.WriteLine("Updating Service...");

            // Example: for "-P svc.exe" the filename is svc.exe, while for "-P -U" no argument
            // qualifies, so "-P" is used.
            string filename = args.FirstOrDefault(a => a[0] != '-') ?? args[0];            
            Console.WriteLine(string.Format("Uninstalling:\t{0}", filename));
            try
            {
                // "/u" makes the helper uninstall; a failure here, such as the service not being
                // installed yet, is printed but does not stop the install.
                ManagedInstallerClass.InstallHelper(new string[] { "/u", filename });
                Console.WriteLine("\tSuccess!!!");
            }
            catch (Exception x)
            {
                Console.WriteLine("\tFailed!!!");
                Console.WriteLine(x.Message);
            }

            // Matching uses the name without extension, so svc.exe kills every process named svc.
            KillProcessesByName(Path.GetFileNameWithoutExtension(filename));

            if (args.Length > 1 && args[1].ToUpper() == "-U")
            {
                install = false;
            }

            if (!install)
            {
                Console.WriteLine("Done");
                if (pause)
                {
                    Console.Read();
                }
                return;
            }
            
            Console.WriteLine(string.Format("Installing:\t{0}", filename));
            try
            {
                ManagedInstallerClass.InstallHelper(new string[] { filename });
                Console.WriteLine("\tSuccess!!!");
            }
            catch (Exception x)
            {
                Console.WriteLine("\tFailed!!!");
                Console.WriteLine(x.Message);
                // Only a failed install sets a nonzero exit code.
                Environment.ExitCode = 1;
            }
            Console.WriteLine("Done");
            if (pause)
            {
                Console.Read();
            }
        }

        private static void KillProcessesByName(string name)
        {
            var procs = System.Diagnostics.Process.GetProcessesByName(name);
            Console.WriteLine(string.Format("Killing {0} ({1})", name, procs.Length));
            foreach (var p in procs)
            {
                // Each process is killed separately, so one failure is printed and the rest are
                // still tried.
                try
                {
                    p.Kill();
                }
                catch (Exception x)
                {
                    Console.WriteLine(x.ToString());
                }
            }
        }
    }
}
