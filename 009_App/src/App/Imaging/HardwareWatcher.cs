/*
 * Starts two WMI event watchers at construction, each with its own query from EncodedResources and
 * its own handler, OnDeviceAdded or OnDeviceRemoved. It also keeps a callback alongside them.
 */
using System;
using System.Management;

namespace App.Imaging
{
	public partial class HardwareWatcher
	{
		Action callback;
		ManagementEventWatcher addedWatcher;
		ManagementEventWatcher removedWatcher;
		bool isStopped;

		public HardwareWatcher(Action callback)
		{
			this.callback = callback;
			addedWatcher = new ManagementEventWatcher();
			addedWatcher.EventArrived += new EventArrivedEventHandler(OnDeviceAdded);
			addedWatcher.Query = new WqlEventQuery(EncodedResources.sp(7137));
			// Start begins listening inside the constructor, so WMI may raise EventArrived on
			// another thread before the constructor has finished.
			addedWatcher.Start();
			removedWatcher = new ManagementEventWatcher();
			removedWatcher.EventArrived += new EventArrivedEventHandler(OnDeviceRemoved);
			removedWatcher.Query = new WqlEventQuery(EncodedResources.sp(7252));
			removedWatcher.Start();
		}

		~HardwareWatcher()
		{
			// The finalizer calls Stop when the object is collected.
			Stop();
		}
	}
}
