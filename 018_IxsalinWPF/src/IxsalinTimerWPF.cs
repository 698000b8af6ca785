/*
 * Wraps a WPF dispatcher timer that starts on construction and raises Fired on each tick until
 * Shutdown stops it.
 */
using System;
using Ixsalin.Core;
using System.Windows.Threading;

namespace Ixsalin.WPF
{
    public class IxsalinTimerWPF : IIxsalinTimerManager, IIxsalinTimer
    {
        private DispatcherTimer timer;

        public IxsalinTimerWPF(TimeSpan interval)
        {
            this.timer = new DispatcherTimer();
            this.timer.Interval = interval;
            this.timer.Tick += OnFired;
            // Ticks arrive through the creating thread's dispatcher, so Fired handlers run on that
            // thread.
            this.timer.Start();
        }

        public void Shutdown()
        {
            this.timer.Stop();
        }

        public event EventHandler Fired;

        private void OnFired(object sender, EventArgs e)
        {
            Tools.FireHandler(this.Fired, this);
        }
    }
}
