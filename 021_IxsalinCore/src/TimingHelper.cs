using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixsalin.Core
{
	/// <summary>
	/// The clock of an app: runs the repeats added to it once per cycle, or every given number of
	/// milliseconds, and the calls asked for the next cycle, all on the one timing thread.
	/// </summary>
	public interface ITimingHelper
	{
		DateTime GetTime();
		IShutdown AddRepeat(Action action, string name);
		IShutdown AddRepeatMS(Action action, int ms, string name);
		void CallNextCycle(Action action);
		void Remove(Action action);
	}

	public interface ITimingHelperManager : ITimingHelper
	{
		void Start();
		void Stop();
	}

	public interface IIxsalinTimer
	{
		event EventHandler Fired;
	}

	public interface IIxsalinTimerManager : IIxsalinTimer, IShutdown
	{
	}

	public class TimingHelper : ITimingHelperManager
	{
		private readonly Func<IIxsalinTimerManager> createTimer;
		private readonly List<Repeat> repeats = new List<Repeat>();
		private readonly List<Action> nextCycle = new List<Action>();
		private IIxsalinTimerManager timer;

		public TimingHelper(Func<IIxsalinTimerManager> createTimer)
		{
			this.createTimer = createTimer;
		}

		public void Start()
		{
			if (timer != null)
				return;

			timer = createTimer();
			timer.Fired += OnFired;
		}

		public void Stop()
		{
			if (timer == null)
				return;

			timer.Fired -= OnFired;
			timer.Shutdown();
			timer = null;
		}

		public DateTime GetTime()
		{
			return DateTime.Now;
		}

		public IShutdown AddRepeat(Action action, string name)
		{
			return AddRepeatMS(action, 0, name);
		}

		public IShutdown AddRepeatMS(Action action, int ms, string name)
		{
			var repeat = new Repeat(this, action, ms, name);
			lock (repeats)
				repeats.Add(repeat);
			return repeat;
		}

		/// <summary>
		/// Ends the repeats of this action.
		/// </summary>
		public void Remove(Action action)
		{
			lock (repeats)
				repeats.RemoveAll(r => r.Action == action);
		}

		public void CallNextCycle(Action action)
		{
			lock (nextCycle)
				nextCycle.Add(action);
		}

		private void OnFired(object sender, EventArgs e)
		{
			Cycle();
		}

		/// <summary>
		/// Runs one cycle: the calls asked for it, then each repeat that is due.
		/// </summary>
		public void Cycle()
		{
			Action[] calls;
			lock (nextCycle)
			{
				calls = nextCycle.ToArray();
				nextCycle.Clear();
			}
			foreach (var call in calls)
				Run(call, "CallNextCycle");

			Repeat[] due;
			lock (repeats)
				due = repeats.ToArray();

			var now = GetTime();
			foreach (var repeat in due)
			{
				if (repeat.IsDue(now))
					Run(repeat.Action, repeat.Name);
			}
		}

		private static void Run(Action action, string name)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				CrashReporter.WriteException(name, e);
			}
		}

		private class Repeat : IShutdown
		{
			private readonly TimingHelper owner;
			private readonly TimeSpan interval;
			private DateTime next;

			public Repeat(TimingHelper owner, Action action, int ms, string name)
			{
				this.owner = owner;
				Action = action;
				Name = name;
				interval = TimeSpan.FromMilliseconds(ms);
				next = DateTime.MinValue;
			}

			public Action Action { get; private set; }

			public string Name { get; private set; }

			public bool IsDue(DateTime now)
			{
				if (now < next)
					return false;

				next = now + interval;
				return true;
			}

			public void Shutdown()
			{
				lock (owner.repeats)
					owner.repeats.Remove(this);
			}
		}
	}

	/// <summary>
	/// Creates the timing helper of a program without a user interface: its cycles run on a timer
	/// thread, one at a time.
	/// </summary>
	public static class TimingHelperFactory
	{
		public static ITimingHelperManager Create(int intervalMS)
		{
			return new TimingHelper(() => new IxsalinTimer(TimeSpan.FromMilliseconds(intervalMS)));
		}
	}

	public class IxsalinTimer : IIxsalinTimerManager
	{
		private readonly Timer timer;
		private readonly object cycleLock = new object();

		public IxsalinTimer(TimeSpan interval)
		{
			timer = new Timer(OnTick, null, interval, interval);
		}

		public void Shutdown()
		{
			timer.Dispose();
			// Returns once a tick that is still running has ended.
			lock (cycleLock)
			{
			}
		}

		private void OnTick(object state)
		{
			// A tick that comes while the last one still runs is skipped.
			if (!Monitor.TryEnter(cycleLock))
				return;

			try
			{
				Tools.FireHandler(Fired, this);
			}
			finally
			{
				Monitor.Exit(cycleLock);
			}
		}

		public event EventHandler Fired;
	}

	/// <summary>
	/// A listener that also has a timing helper, for repeats that end when it is shut down.
	/// </summary>
	public class BaseTimeListener : BaseSimpleUpdatable
	{
		protected BaseTimeListener(ITimingHelper timing)
		{
			Timing = timing;
		}

		protected ITimingHelper Timing { get; private set; }

		// Without a timing helper (the empty devices are built with none) nothing repeats.
		protected void AddRepeat(Action action, string name)
		{
			if (Timing != null)
				AddChild(Timing.AddRepeat(action, name));
		}

		protected void AddRepeat(Action action, string name, int ms)
		{
			if (Timing != null)
				AddChild(Timing.AddRepeatMS(action, ms, name));
		}
	}
}
