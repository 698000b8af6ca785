/*
 * Uninstalls two named Windows services by reading each one's ImagePath from the registry and
 * running the managed installer's uninstall on that executable when its file major version is 1.
 * Main calls RemoveService once per name, and a failure in the first does not stop the second.
 */
using System;
using System.Diagnostics;
using System.Configuration.Install;
using Microsoft.Win32;
using System.Text.RegularExpressions;


namespace ArtemisOriginalServiceRemover
{
    class Program
    {
        static void Main(string[] args)
        {
            RemoveService("ObleTor");
            RemoveService("ArtemisHscService");
        }

        static void RemoveService(string serviceName)
        {
            try
            {
                string keyName = @"SYSTEM\CurrentControlSet\Services\" + serviceName;
                RegistryKey serviceKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default).OpenSubKey(keyName);
                // A missing service key returns quietly, with no output.
                if (serviceKey == null)
                {
                    return;
                }
                string rawImagePath = serviceKey.GetValue("ImagePath").ToString();
                serviceKey.Close();
                // A quoted path such as "C:\x\svc.exe" -k keeps only C:\x\svc.exe, while an
                // unquoted value is used whole.
                if (rawImagePath.StartsWith("\""))
                {
                    rawImagePath = Regex.Match(rawImagePath, @"""([^""]+)""").Groups[1].Value;
                }
                string imagePath = Environment.ExpandEnvironmentVariables(rawImagePath);
                FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(imagePath);
                if (fileVersion.FileMajorPart != 1)
                {
                    //this is NOT the service executeable
                    return;
                }
                // The "/u" switch runs uninstall on the executable's installers, and any exception
                // goes to the catch below.
                ManagedInstallerClass.InstallHelper(new string[2] { "/u", imagePath});
                Console.WriteLine("\tSuccess!!!");
            }
            catch (Exception e)
            {
                Console.WriteLine("\tFailed!!!");
                Console.WriteLine(e.Message);
            }
        }
    }
}
