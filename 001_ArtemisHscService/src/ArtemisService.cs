/*
 * Hosts the native core as a Windows service: OnStart spawns a thread that calls into the core
 * through ArtemisServiceDriverWrapper, and OnStop asks the core to stop. Running the native call
 * on its own thread lets OnStart return to the service control manager without waiting on
 * StartService.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.ServiceProcess;
using System.Threading;

namespace ArtemisHscService
{
    public class ArtemisService : ServiceBase
    {
        private bool isRunning;
        private Thread mainThread;

        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private IContainer components;

        public ArtemisService()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            if (!isRunning)
            {
                var threadStart = new ThreadStart(Thread_Main);
                // A new Thread is a foreground thread by default, so it keeps the process alive
                // until StartService returns.
                mainThread = new Thread(threadStart);

                mainThread.Start();
            }
        }

        protected override void OnStop()
        {
            // mainThread is neither joined nor aborted here; it ends only when StartService
            // returns.
            ArtemisServiceDriverWrapper.StopService();
            isRunning = false;
        }

        void Thread_Main()
        {
            try
            {
                ArtemisServiceDriverWrapper.StartService(true);
            }
            catch (Exception exception)
            {
                // Passing false overwrites the file, so only the latest startup failure is kept,
                // with the full stack trace written before the bare message.
                Directory.CreateDirectory(@"C:\Debug");
                using (var writer = new StreamWriter(@"C:\Debug\ServiceError.txt", false))
                {
                    writer.WriteLine(exception.ToString());
                    writer.WriteLine(exception.Message);
                }
            }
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
            components = new Container();
            ServiceName = "Service1";
        }

        #endregion
    }
}
