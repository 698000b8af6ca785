namespace ObleTor
{
    [System.ComponentModel.RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.ServiceProcess.ServiceProcessInstaller ObleTorProcessInstaller;
        private System.ServiceProcess.ServiceInstaller ObleTorInstaller;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ObleTorProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.ObleTorInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // ObleTorProcessInstaller
            // 
            this.ObleTorProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.ObleTorProcessInstaller.Password = null;
            this.ObleTorProcessInstaller.Username = null;
            // 
            // ObleTor
            // 
            this.ObleTorInstaller.Description = "Makes sure the ArtemisHSCService is running";
            this.ObleTorInstaller.DisplayName = "ObleTor";
            this.ObleTorInstaller.ServiceName = "ObleTor";
            this.ObleTorInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            this.ObleTorInstaller.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.serviceInstaller1_AfterInstall);
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.ObleTorProcessInstaller,
            this.ObleTorInstaller});

        }

        #endregion

        public ProjectInstaller()
        {
            InitializeComponent();
            AfterInstall += new System.Configuration.Install.InstallEventHandler(OnInstall);
        }

        private void OnInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            using (var controller = new System.ServiceProcess.ServiceController("ObleTor"))
            {
                controller.Start();
            }
        }

        private void serviceInstaller1_AfterInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {

        }
    }
}
