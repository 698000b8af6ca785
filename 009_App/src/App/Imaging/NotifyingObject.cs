/*
 * Implements INotifyPropertyChanged and can hold dependent notifiers, each tied to an owner, an
 * event handler and a property name. The finalizer detaches every dependent and then clears the
 * list.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace App.Imaging
{
	public partial class NotifyingObject : INotifyPropertyChanged
	{
		private ExtendedList<DependentNotifier> dependents;

		public NotifyingObject() {
		}

		~NotifyingObject() {
			// The constructor does not create dependents, so the list may still be null when the
			// finalizer runs.
			if (dependents != null) {
				foreach (var dependent in dependents) {
					dependent.Detach();
				}
				dependents.Clear();
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private partial class DependentNotifier {
			NotifyingObject owner;
			EventHandler handler;
			string propertyName;

			public DependentNotifier(NotifyingObject owner, EventHandler handler, string propertyName) {
				this.owner = owner;
				this.handler = handler;
				this.propertyName = propertyName;
				handler += new EventHandler(OnChanged);
			}
		}
	}
}
