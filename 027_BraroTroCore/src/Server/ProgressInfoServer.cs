using System;
using Ixsalin.Core;

namespace BraroTro.Core.Server
{
    public class ProgressInfoServer : IxsalinMessageProcessorClassBase
    {
        private IProgressInfo progressInfo;
        public ProgressInfoServer(int id, IProgressInfo progressInfo, IIxsalinSocket socket)
            : base(id, socket)
        {
            this.progressInfo = progressInfo;
            OnScanProgressUpdated();
            progressInfo.IsRunningChanged += OnScanProgressUpdated;
            progressInfo.ProgressChanged += OnScanProgressUpdated;
            
        }

        protected override void DoShutdown()
        {
            progressInfo.IsRunningChanged -= OnScanProgressUpdated;
            progressInfo.ProgressChanged -= OnScanProgressUpdated;
        }


		private void OnScanProgressUpdated()
		{
			if (!progressInfo.IsRunning)
			{
				Console.WriteLine("NotRunning");			
			}
			SendMessage<bool, double>(201, progressInfo.IsRunning, progressInfo.Progress);
		}

	}
}
