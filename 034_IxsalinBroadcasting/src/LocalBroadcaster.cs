/*
 * Holds the settings for local recording and drives a broadcast manager from them. The file name
 * and folder are handlers whose changes are pushed into the manager through listeners. Starting or
 * stopping a recording calls the manager first and then updates a status handler.
 */
using Ixsalin.Core;
using System;
using System.IO;

namespace Ixsalin.Broadcasting
{
    public class LocalBroadcaster : BaseListener, ILocalBroadcaster
    {

        public LocalBroadcaster(IOpenBroadcastManager manager, string settingsDir)
        {

            this.status = new SmartHandler<LocalBroadcastStatus>(LocalBroadcastStatus.Idle);

            // The default output folder is the current user's Videos folder.
            string USERVideosDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyVideos);

            this.Folder = new IxsalinDirectory(USERVideosDir);
            this.FileName = new SmartHandler<string>("InfinityRecording");

            this.AddSaveFile(Path.Combine(settingsDir, "LocalBroadcaster.txt"), true);

            this.manager = manager;

            this.manager = new OpenBroadcasterManager(true);
            // These listeners are added after the manager is set, so each later change to the name
            // or folder is copied into it.
            this.AddListen(this.FileName, new Action(() => { this.manager.FileName = this.FileName.Value; }), true);
            this.AddListen(this.Folder.Path, new Action(() => { this.manager.FilePath = this.Folder.Path.Value; }), true);
        }

        private IOpenBroadcastManager manager;
        

        //////////////////////////////////////////////////////////////////////

        private SmartHandler<LocalBroadcastStatus> status;

        public void StartRecording()
        {
            this.manager.Start();
            // Status changes only after the manager call returns, so if Start throws, the status
            // keeps its old value.
            this.status.Value = LocalBroadcastStatus.Recording;
        }
        public void StopRecording()
        {
            this.manager.Stop();
            this.status.Value = LocalBroadcastStatus.Idle;
        }

        public ISetableSmartHandler<String> FileName { get; private set; }
        public IIxsalinDirectory Folder { get; private set; }
        public ISmartHandler<LocalBroadcastStatus> Status { get { return this.status; } }

    }



}
