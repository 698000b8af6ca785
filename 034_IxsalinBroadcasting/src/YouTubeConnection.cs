using System;
using Ixsalin.Core;

namespace Ixsalin.Broadcasting
{
    /// <summary>
    /// Runs each step of talking to YouTube on a worker thread; Cycle applies the outcomes on the caller's
    /// thread, in order. A failed step reports Error and runs its failed action.
    /// </summary>
    internal class YouTubeConnection
    {
        private CommandListThread thread = new CommandListThread("YouTubeConnection");
        private SwitchList<IYouTubeConnectionResult> results = new SwitchList<IYouTubeConnectionResult>();

        public event ErrorHandler Error;

        public void Add(Func<Action> perform, Action failed = null)
        {
            IYouTubeConnectionCommand command = new Command(this, perform, failed);
            this.thread.AddCommand(new StandardCommandThreadCommand(() => this.results.Add(command.Perform())));
        }

        public void Cycle()
        {
            var done = this.results.Switch();
            for (var i = 0; i < done.Count; i++)
            {
                done[i].Perform();
            }
        }

        public void Shutdown()
        {
            this.thread.Shutdown();
        }

        private class Command : IYouTubeConnectionCommand, IYouTubeConnectionResult
        {
            private YouTubeConnection owner;
            private Func<Action> perform;
            private Action apply;

            public Command(YouTubeConnection owner, Func<Action> perform, Action failed)
            {
                this.owner = owner;
                this.perform = perform;
                this.apply = failed;
            }

            public IYouTubeConnectionResult Perform()
            {
                try
                {
                    this.apply = this.perform();
                }
                catch (Exception e)
                {
                    var failed = this.apply;
                    var message = (e.InnerException ?? e).Message;
                    this.apply = () => { failed?.Invoke(); this.owner.Error?.Invoke(new Error("YouTube", message)); };
                }
                return this;
            }

            void IYouTubeConnectionResult.Perform()
            {
                this.apply?.Invoke();
            }
        }
    }
}
