/*
 * Wraps an IUpdatable source and runs one action whenever that source raises Updated, and also
 * once each time a source is assigned.
 */
using System;

namespace App.Imaging
{
	public class ChangeNotifier2<T0>
		where T0 : IUpdatable
	{
		private Action action;
		private T0 source;
		public ChangeNotifier2(Action action)
		{
			// A null action is replaced with DefaultAction.NoOp, so the later calls to action()
			// need no null check.
			if (action == null) {
				action = DefaultAction.NoOp;
			}
			this.action = action;
		}

		public void SetSource(T0 value)
		{
			// Unhooks the old source first, so a replaced source can no longer trigger the action
			// and reassigning the same object does not subscribe twice.
			if (source != null) {
				source.Updated -= new EventHandler(OnSourceUpdated);
			}
			source = value;
			if (source != null) {
				source.Updated += new EventHandler(OnSourceUpdated);
			}
			// Runs even when the new value is null, so assigning a source always causes one
			// refresh.
			action();
		}

		void OnSourceUpdated(object sender, EventArgs e)
		{
			action();
		}

		public T0 Source
		{
			get
			{
				return source;
			}
			set
			{
				SetSource(value);
			}
		}
	}
}
