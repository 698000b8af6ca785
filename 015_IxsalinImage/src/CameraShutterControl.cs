/*
 * Wraps one camera handle's shutter operations behind observable values and actions. Until
 * SetHandle runs, both capabilities read false and the toggle is a placeholder labelled Off.
 * SetHandle asks the library whether the shutter and its speed can be controlled and, when the
 * shutter can be controlled, installs an Open/Close toggle bound to that handle.
 */
namespace Ixsalin.Image
{
	using Ixsalin.Core;

	public class CameraShutterControl : ICameraShutterControl
	{
		private IArtemisDLL dll;
		private System.IntPtr handle;
		private SmartHandler<bool> hasShutterControl;
		private SmartToggleHolder openCloseShutter;
		private SmartHandler<bool> hasShutterSpeed;
		private SmartHandler<int?> shutterSpeed;

		public CameraShutterControl(IArtemisDLL dll)
		{
			this.dll = dll;

			this.hasShutterControl = new SmartHandler<bool>(false);
			this.openCloseShutter = new SmartToggleHolder(new SmartToggle("Off"));

			this.hasShutterSpeed = new SmartHandler<bool>(false);
			this.shutterSpeed = new SmartHandler<int?>(null);

			// The action is tied to hasShutterSpeed, which stays false until SetHandle finds speed
			// support.
			this.SetShutterSpeed = new SmartAction(OnSetShutterSpeed, this.hasShutterSpeed);
		}

		public void SetHandle(System.IntPtr handle)
		{
			this.handle = handle;

			this.hasShutterControl.Value = this.dll.CanControlShutter(handle);
			if (this.hasShutterControl.Value)
			{
				this.openCloseShutter.Set(new SmartToggle(
					() => this.dll.OpenShutter(handle), "Open",
					() => this.dll.CloseShutter(handle), "Close"));
			}
			else
			{
				this.openCloseShutter.Set(new SmartToggleHolder(new SmartToggle("Off")));
			}

			this.hasShutterSpeed.Value = this.dll.CanSetShutterSpeed(handle);
		}

		/// <summary>
		/// Does nothing while ShutterSpeed is null; otherwise sends the value to the handle stored
		/// by the last SetHandle.
		/// </summary>
		private void OnSetShutterSpeed()
		{
			int? speed = this.shutterSpeed.Value;
			if (speed.HasValue)
			{
				this.dll.SetShutterSpeed(handle, speed.Value);
			}
		}

		// Pass-through
		public ISmartHandler<bool> HasShutterControl { get { return this.hasShutterControl; } }
		public ISmartToggle OpenCloseShutter { get { return this.openCloseShutter; } }
		public ISmartHandler<bool> HasSetShutterSpeed { get { return this.hasShutterSpeed; } }
		public ISetableSmartHandler<int?> ShutterSpeed { get { return this.shutterSpeed; } }
		public ISmartAction SetShutterSpeed { get; private set; }
	}
}
