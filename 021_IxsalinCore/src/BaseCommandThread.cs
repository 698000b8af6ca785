/*
 * Gives derived time listeners one shared CommandListThread. Handler, setable-handler and action
 * wrappers are built on it, and plain commands are queued to it. Wrappers are registered as
 * children, so Shutdown stops them before DoShutdown stops the thread.
 */
using System;
using System.Collections.Concurrent;

namespace Ixsalin.Core
{
	public class BaseCommandThread : BaseTimeListener
	{
		private CommandListThread commandThread;
		
		protected BaseCommandThread(ITimingHelper timingHelper)
		:
		base(timingHelper)
		{
			commandThread = new CommandListThread("BaseCommandThread");
		}
		
		protected override void DoShutdown()
		{
			commandThread.Shutdown();
		}
		
		protected ISmartHandler<T> CreateCommandListSmartHandler<T>(ISmartHandler<T> handler)
		{
			// AddChild registers the wrapper for shutdown and returns it, so callers hold the
			// thread-bound wrapper instead of the handler passed in.
			return AddChild(new CommandThreadSmartHandler<T>(Timing, commandThread, handler));
		}
		protected ISetableSmartHandler<T> CreateCommandListSetableSmartHandler<T>(ISetableSmartHandler<T> handler)
		{
			return AddChild(new CommandThreadSetableSmartHandler<T>(Timing, commandThread, handler));
		}
		protected ISmartAction CreateCommandListSmartAction(ISmartAction action)
		{
			return AddChild(new CommandThreadSmartAction(Timing, commandThread, action));
		}
		protected void AddStandardCommand(Action action)
		{
			commandThread.AddCommand(new StandardCommandThreadCommand(action));
		}
	}
}
