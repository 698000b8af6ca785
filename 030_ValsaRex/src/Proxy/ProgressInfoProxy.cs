/*
 * Mirrors a remote progress indicator as two tracked values: a running flag and a progress number.
 * Message 201 carries both values, and each value has its own event callback. Start and Stop set
 * the values locally, and the owning scanner proxy calls them.
 */
using System;
using Ixsalin.Core;

namespace ValsaRex.Proxy
{
    public class ProgressInfoProxy : IxsalinMessageProcessorClassBase, IProgressInfo
    {
        public event SimpleHandler IsRunningChanged;
        public event SimpleHandler ProgressChanged;

        /// <summary>
        /// The UpdateVal fields convert implicitly to their plain values in these getters.
        /// </summary>
        public Boolean IsRunning { get { return isRunning; } }
        public Double Progress { get { return progress; } }


        private readonly UpdateVal<Boolean> isRunning;
        private readonly UpdateVal<Double> progress;


        public ProgressInfoProxy(Int32 id, IIxsalinSocket socket)
            : base(id, socket)
        {
            isRunning = new UpdateVal<bool>(false);
            progress = new UpdateVal<double>(0.0);

            // The argument order binds isRunning to the first callback and progress to the second.
            AddUpdateMethod(
                201, isRunning, progress, 
                ()=> FireHandler(IsRunningChanged),
                ()=> FireHandler(ProgressChanged));
        }

        protected override void DoShutdown() { }

        public void Start()
        {
            // Each event fires only when Set returns true. Both Start and Stop reset progress to
            // 0.0.
            if (isRunning.Set(true)) { FireHandler(IsRunningChanged); }
            if (progress.Set(0.0)) { FireHandler(ProgressChanged);}
        }

        public void Stop()
        {
            if (isRunning.Set(false)) { FireHandler(IsRunningChanged); }
            if (progress.Set(0.0)) { FireHandler(ProgressChanged); }
        }
    }
}
