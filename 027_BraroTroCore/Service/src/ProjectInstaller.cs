/*
 * Registers the executable as an automatically starting service under the LocalSystem account and
 * tries to start it once installation finishes, as 001's installer does; a failure to start is
 * swallowed so that installation still completes.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace BraroTroHost
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem });
            Installers.Add(new ServiceInstaller { ServiceName = "BraroTro", StartType = ServiceStartMode.Automatic });
            AfterInstall += OnInstall;
        }

        void OnInstall(object sender, InstallEventArgs e)
        {
            try
            {
                using (var controller = new ServiceController("BraroTro"))
                {
                    controller.Start();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
