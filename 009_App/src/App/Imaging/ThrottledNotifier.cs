/*
 * Subscribes to an IUpdateNotifier at construction and keeps a dictionary of scheduled entries
 * keyed by the Action delegate, so each delegate has at most one entry. Each entry records its
 * action, a due time, a time converter and a name.
 */
using System;
using System.Collections.Generic;

namespace App.Imaging {
	public partial class ThrottledNotifier : IDeferredQueue, IActionQueue {
		bool isBusy;
		IUpdateNotifier notifier;
		Dictionary<Action, ScheduledAction> scheduled;

		public ThrottledNotifier(IUpdateNotifier notifier) {
			this.notifier = notifier;
			isBusy = false;
			scheduled = new Dictionary<Action, ScheduledAction>();
			// Subscribing last means OnNotifierUpdated can never run before the dictionary exists.
			notifier.Updated += new EventHandler(OnNotifierUpdated);
		}

		class ScheduledAction {
			Action action;
			DateTime dueTime;
			ITimeConverter converter;
			string name;

			public ScheduledAction(Action action, DateTime dueTime, ITimeConverter converter, string name) {
				this.action = action;
				this.dueTime = dueTime;
				this.converter = converter;
				string text = name;
				// A null name is stored as string.Empty, so name is never null afterwards.
				if (name == null) {
					text = string.Empty;
				}
				this.name = text;
			}
		}
	}
}

namespace App.Imaging
{
	public class EmptyContext
	{
		public EmptyContext()
		{
		}
	}
}
