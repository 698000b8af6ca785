/*
 * Mirrors the camera's dark mode into a settable handler and writes user changes back through the
 * DLL. It does so only after SetHandle has found that the camera has a shutter.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image {
	public class DarkModeControl : BaseListener, IDarkModeControl {
		private IArtemisDLL dll;
		private IntPtr handle;
		private SmartHandler<bool> canControl;

		public DarkModeControl (IArtemisDLL dll) {
			this.dll = dll;
			handle = IntPtr.Zero;
			canControl = new SmartHandler<bool> (false);
			DarkMode = new SmartHandler<bool> (false);
			AddListen<bool> (DarkMode, SetDarkMode);
		}
		public void SetHandle(IntPtr handle, bool hasShutter) {
			this.handle = handle;
			// Control is disabled before DarkMode is forced to false, so SetDarkMode drops that
			// change instead of sending it to the DLL.
			if (!hasShutter) {
				canControl.Value = false;
				DarkMode.Value = false;
			} else {
				// The camera's value is read before canControl turns true. If control was still
				// off, the listener ignores this change instead of writing the value back.
				DarkMode.Value = dll.GetDarkMode (handle);
				canControl.Value = true;
			}
		}
		/// <summary>
		/// Listener for DarkMode. Changes made while canControl is false are dropped, not queued
		/// for later.
		/// </summary>
		private void SetDarkMode(bool value) {
			if (!canControl.Value) {
				return;
			}
			dll.SetDarkMode (handle, value);
		}
		#region IDarkModeControl implementation
		public ISmartHandler<bool> CanControl {
			get { return canControl; }
		}
		public ISetableSmartHandler<bool> DarkMode {
			get;
			private set;
		}
		#endregion
	}
}
