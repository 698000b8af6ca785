/*
 * Exposes the current camera's details together with a choice list of the other cameras to switch
 * to, and fires its update when the camera changes. The constructor subscribes AssertList to the
 * selector's active and available cameras, and update handlers to the camera's description, serial
 * and status. It then calls AssertList once so the choices are filled before any change arrives.
 */
namespace Ixsalin.Image
{
	using System.Reflection;
	using Ixsalin.Core;

	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class CameraSettings : BaseSimpleUpdatable, ICameraSettings
	{
		private ICamera2 camera;
		private ICameraSelector cameraSelector;
		private Choices<ICameraDetails2> cameras;

		public CameraSettings(ICamera2 camera, ICameraSelector cameraSelector)
		{
			this.camera = camera;
			this.cameraSelector = cameraSelector;
			this.cameras = new Choices<ICameraDetails2>();

			// Initialise with a simple table
			this.AddListen(cameraSelector.ActiveCameraDetails, AssertList);
			this.AddListen(cameraSelector.AvailableCameras, AssertList);

			this.AddListen(camera.Description, OnCameraChanged);
			this.AddListen(camera.SerialNumber, OnCameraChanged);
			this.AddListen(camera.Status, FireUpdated);
			this.AssertList();
		}

		/// <summary>
		/// The choices are every available camera except the active one; with no active camera, or
		/// with the demo camera active, the full list is used. Example: available [A, B, demo] with
		/// B active gives [A, demo].
		/// </summary>
		private void AssertList()
		{
			var active = this.cameraSelector.ActiveCameraDetails.Value;
			if (null == active)
			{
				// if Active is null, reset with everything listed.
				this.cameras.SetFrom(this.cameraSelector.AvailableCameras);
				return;
			}

			SimpleArray<ICameraDetails2> newCameras = new SimpleArray<ICameraDetails2>();

			if (active.IsTheSameAs(this.cameraSelector.DemoCam))
			{
				this.cameras.SetFrom(this.cameraSelector.AvailableCameras);
				return;
			}

			foreach (var details in cameraSelector.AvailableCameras)
			{
				if (!details.IsTheSameAs(active))
				{
					newCameras.Add(details);
				}
			}

			this.cameras.SetFrom(newCameras);
		}

		private void OnCameraStatusChanged(object sender, System.EventArgs e)
		{
			this.FireUpdated();
		}

		private void OnCameraChanged()
		{
			this.FireUpdated();
		}

		/// <summary>
		/// Only forwards to the selector; the choice list changes only through the subscribed
		/// selector events.
		/// </summary>
		public void SetCamera(ICameraDetails2 camera)
		{
			this.cameraSelector.SetCamera(camera);
		}

		public IChoices<ICameraDetails2> Cameras { get { return this.cameras; } }

		public ICameraDetails2 Details { get { return this.camera; } }
	}
}
