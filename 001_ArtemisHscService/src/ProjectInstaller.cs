/*
 * Registers the executable as an automatically starting service under the LocalSystem account,
 * then tries to start it once installation finishes. RunInstaller(true) lets installation tools
 * find this class; InitializeComponent builds the process and service installers, and the
 * constructor then attaches OnInstall to AfterInstall.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace ArtemisHscService
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private IContainer components;
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller ArtemisHscServiceInstaller;

        public ProjectInstaller()
        {
            InitializeComponent();

            AfterInstall += OnInstall;
        }

        void OnInstall(object sender, InstallEventArgs e)
        {
            // Any failure to start is swallowed, so installation still completes even if the
            // service does not start.
            try
            {
                // The controller finds the service by the same name set on
                // ArtemisHscServiceInstaller, so renaming one means renaming the other.
                using (var controller = new ServiceController(@"ArtemisHscService"))
                {
                    controller.Start();
                }
            }
            catch (Exception)
            {
            }
        }

        private void serviceProcessInstaller1_AfterInstall(object sender, InstallEventArgs e)
        {
        }

        private void ArtemisHscServiceInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
        }

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            serviceProcessInstaller1 = new ServiceProcessInstaller();
            ArtemisHscServiceInstaller = new ServiceInstaller();
            // 
            // serviceProcessInstaller1
            // 
            serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            serviceProcessInstaller1.Password = null;
            serviceProcessInstaller1.Username = null;
            serviceProcessInstaller1.AfterInstall += serviceProcessInstaller1_AfterInstall;
            // 
            // ArtemisHscServiceInstaller
            // 
            ArtemisHscServiceInstaller.Description = "The Artemis Hsc Service which is used to communicated with all Ixsalin Cameras";
            ArtemisHscServiceInstaller.DisplayName = "ArtemisHscService";
            ArtemisHscServiceInstaller.ServiceName = "ArtemisHscService";
            ArtemisHscServiceInstaller.StartType = ServiceStartMode.Automatic;
            ArtemisHscServiceInstaller.AfterInstall += ArtemisHscServiceInstaller_AfterInstall;
            // 
            // ProjectInstaller
            // 
            Installers.AddRange(new Installer[]
            {
                serviceProcessInstaller1,
                ArtemisHscServiceInstaller
            });
        }

        #endregion
    }
}
