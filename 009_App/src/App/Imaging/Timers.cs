/*
 * Defines three UpdateNotifier timers. IntervalTimer wraps a System.Timers.Timer, whose Elapsed
 * runs on a thread-pool thread. ThrottleTimer stores only an interval and a pending flag. UiTimer
 * wraps a DispatcherTimer, whose Tick runs on the dispatcher thread that created it.
 */
using System;
using System.Timers;
using System.Windows.Threading;

namespace App.Imaging
{
	public partial class IntervalTimer
		: UpdateNotifier, IUpdateNotifier, IUpdatable
	{
		Timer timer;

		public IntervalTimer(int interval)
		{
			// The interval is in milliseconds. A System.Timers.Timer built this way starts
			// disabled.
			timer = new Timer((double)interval);
			timer.Elapsed += new ElapsedEventHandler(OnElapsed);
		}
	}

	public class ThrottleTimer
		: UpdateNotifier, IUpdateNotifier, IUpdatable
	{
		bool isPending;
		int interval;

		public ThrottleTimer(int interval)
		{
			this.interval = interval;
			isPending = false;
		}
	}

	public partial class UiTimer
		: UpdateNotifier, IUpdateNotifier, IUpdatable
	{
		DispatcherTimer timer;

		public UiTimer(int interval = 1)
		{
			timer = new DispatcherTimer();
			// The interval defaults to 1 millisecond, and the DispatcherTimer does nothing until
			// Start is called.
			timer.Interval = TimeSpan.FromMilliseconds((double)interval);
			timer.Tick += new EventHandler(OnTick);
		}
	}
}
