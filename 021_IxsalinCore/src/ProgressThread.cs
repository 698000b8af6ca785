using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Ixsalin.Core
{
	public interface IProgress
	{
		ISmartHandler<bool> IsRunning { get; }
		ISmartHandler<double> ProgressPercent { get; }
	}

	public interface IProgressInfo
	{
		event SimpleHandler IsRunningChanged;
		event SimpleHandler ProgressChanged;
		bool IsRunning { get; }
		double Progress { get; }
		void Start();
		void Stop();
	}

	public interface IProgressThreadInfo
	{
		void Cycle();
		void Cancel();
		void SetProgress(double percent);
		void SetFinished();
		bool HasBeenCancelled { get; }
		bool IsFinished { get; }
		double Progress { get; }
	}

	public interface IProgressThreadCommand
	{
		void Run(IProgressThreadInfo threadInfo);
	}

	public interface IProgressThreadCommand<T>
	{
		T Run(IProgressThreadInfo threadInfo);
	}

	public interface ICalculation
	{
		void Calculate();
	}

	/// <summary>
	/// Runs one command at a time on a worker thread and reports its running state and progress on
	/// the timing thread. A new command cancels the one still running.
	/// </summary>
	public class ProgressThread : BaseTimeListener, IProgressInfo
	{
		private readonly string name;
		private ProgressThreadInfo current;
		private Action onFinished;
		private bool isRunning;
		private double progress;

		public ProgressThread(ITimingHelper timing, string name)
			: base(timing)
		{
			this.name = name;
			AddRepeat(Cycle, name);
		}

		public void SetCommand(IProgressThreadCommand command)
		{
			Begin(command.Run, null);
		}

		public void SetCommand<T>(IProgressThreadCommand<T> command, Action<T> finished)
		{
			T result = default(T);
			Begin(info => { result = command.Run(info); }, () => Tools.PerformAction(finished, result));
		}

		private void Begin(Action<IProgressThreadInfo> run, Action finished)
		{
			CancelCurrent();

			var info = new ProgressThreadInfo();
			current = info;
			onFinished = finished;

			var thread = new Thread(() =>
			{
				try
				{
					run(info);
				}
				catch (Exception e)
				{
					CrashReporter.WriteException(name, e);
				}
				info.SetFinished();
			});
			thread.IsBackground = true;
			thread.Name = name;
			thread.Start();

			Start();
		}

		public void CancelCurrent()
		{
			if (current != null)
				current.Cancel();
		}

		private void Cycle()
		{
			var info = current;
			if (info == null)
				return;

			info.Cycle();
			SetProgress(info.Progress);

			if (!info.IsFinished)
				return;

			current = null;
			var finished = onFinished;
			onFinished = null;
			if (!info.HasBeenCancelled)
				Tools.PerformAction(finished);
			Stop();
		}

		private void SetProgress(double value)
		{
			if (progress == value)
				return;

			progress = value;
			Tools.FireHandler(ProgressChanged);
		}

		public void Start()
		{
			if (isRunning)
				return;

			isRunning = true;
			SetProgress(0);
			Tools.FireHandler(IsRunningChanged);
		}

		public void Stop()
		{
			if (!isRunning)
				return;

			isRunning = false;
			Tools.FireHandler(IsRunningChanged);
		}

		protected override void DoShutdown()
		{
			CancelCurrent();
			base.DoShutdown();
		}

		public event SimpleHandler IsRunningChanged;

		public event SimpleHandler ProgressChanged;

		public bool IsRunning
		{
			get { return isRunning; }
		}

		public double Progress
		{
			get { return progress; }
		}
	}

	/// <summary>
	/// Runs the calculations added to it in parallel; Run returns when all are done.
	/// </summary>
	public class ThreadPoolHelper
	{
		private readonly bool keepCalculations;
		private readonly bool useThreadPool;
		private readonly List<ICalculation> calculations = new List<ICalculation>();

		/// <param name="keepCalculations">Keep the calculations for the next Run (until Reset)</param>
		/// <param name="useThreadPool">Run on the thread pool rather than on threads of its own</param>
		public ThreadPoolHelper(bool keepCalculations = false, bool useThreadPool = true)
		{
			this.keepCalculations = keepCalculations;
			this.useThreadPool = useThreadPool;
		}

		public T AddCalculation<T>(T calculation) where T : ICalculation
		{
			calculations.Add(calculation);
			return calculation;
		}

		public void Reset()
		{
			calculations.Clear();
		}

		public void Run()
		{
			var exceptions = new ConcurrentQueue<Exception>();
			using (var done = new CountdownEvent(calculations.Count))
			{
				foreach (var calculation in calculations)
				{
					var toRun = calculation;
					WaitCallback work = state =>
					{
						try
						{
							toRun.Calculate();
						}
						catch (Exception e)
						{
							exceptions.Enqueue(e);
						}
						done.Signal();
					};
					if (useThreadPool)
						ThreadPool.QueueUserWorkItem(work);
					else
						new Thread(() => work(null)) { IsBackground = true }.Start();
				}
				done.Wait();
			}

			if (!keepCalculations)
				Reset();

			if (!exceptions.IsEmpty)
				throw new AggregateException(exceptions);
		}
	}

	/// <summary>
	/// Processes the commands added to it one after another on a thread of its own.
	/// </summary>
	public class CommandListThread : ICommandThread, IShutdown
	{
		private readonly BlockingCollection<ICommandThreadCommand> commands = new BlockingCollection<ICommandThreadCommand>();
		private readonly Thread thread;

		public CommandListThread(string name)
		{
			thread = new Thread(Process);
			thread.IsBackground = true;
			thread.Name = name;
			thread.Start();
		}

		public void AddCommand(ICommandThreadCommand command)
		{
			if (!commands.IsAddingCompleted)
				commands.Add(command);
		}

		public void Shutdown()
		{
			commands.CompleteAdding();
		}

		private void Process()
		{
			foreach (var command in commands.GetConsumingEnumerable())
			{
				try
				{
					command.Process();
				}
				catch (Exception e)
				{
					CrashReporter.WriteException(thread.Name, e);
				}
			}
		}
	}
}
