/*
 * Keeps a permanent hot-pixel list for a camera and stores it in the camera through
 * ArtemisDLLWrapper.InfinityWriteEEP. A recalculation stops imaging, sets the state to Recalc and
 * restarts imaging. The next frame passed to CalcHotPixels in that state is scanned. If fewer than
 * 999 hot pixels are found, their indices are written as a 4-byte count followed by 4-byte
 * indices, and the in-memory list is replaced. Listeners then get the results and the state
 * returns to Idle. LoadPermanentHotPixels reads the same layout back, and clearing overwrites it
 * with 0xFF bytes. SetHandle must come before any call that touches the camera.
 */
using System;
using Ixsalin.Core;
using System.Linq;
using System.Collections.Generic;

namespace Ixsalin.Image {

	public class CameraHotPixels : ICameraHotPixels {
		private ITimingHelper timing;
		private IArtemisDLL dll;
		private IntPtr handle;

		private ISmartToggle startStopImage;

		private PermanentHotPixelDetector hotPixelDetector;
		private PermanentHotPixelList hotPixels;

		/// <summary>
		/// State read by CalcHotPixels. OnReCalcHotPixels sets it to Recalc, and CalcHotPixels and
		/// OnCancelHotPixelCalc set it back to Idle.
		/// </summary>
		private SmartStateAction<PermanentHotPixelCalcState> reCalcHotPixels;
		private SmartActionPlus clearHotPixels;
		private SmartStateActionListener<PermanentHotPixelCalcState> cancelHotPixelCalc;
		private SmartHandler<bool> hasHotPixels;
		private SmartHandler<DateTime> hotPixelCalcEndTime;
		private SmartFunction<IPermanentHotPixelResults> hotPixelCalcFinished;

		public CameraHotPixels(ITimingHelper timing, IArtemisDLL dll, ISmartToggle startStopImage) {
			this.timing = timing;
			this.dll = dll;
			this.startStopImage = startStopImage;
			hotPixelDetector = new PermanentHotPixelDetector ();
			hasHotPixels = new SmartHandler<bool> (false);
			reCalcHotPixels = new SmartStateAction<PermanentHotPixelCalcState> (
				PermanentHotPixelCalcState.NotConnected,
				OnReCalcHotPixels, PermanentHotPixelCalcState.Idle);
			cancelHotPixelCalc = new SmartStateActionListener<PermanentHotPixelCalcState> (
				reCalcHotPixels,
				OnCancelHotPixelCalc, PermanentHotPixelCalcState.Recalc);
			hotPixelCalcFinished = new SmartFunction<IPermanentHotPixelResults> ();
			hotPixelCalcEndTime = new SmartHandler<DateTime> (timing.GetTime ());
			// Clearing is built on reCalcHotPixels.CanPerform and hasHotPixels, so whether it can
			// run is tied to both.
			clearHotPixels = new SmartActionPlus(SmartActionPlusMode.CanPerform, OnClearHotPixels,
				reCalcHotPixels.CanPerform, hasHotPixels);
		}

		public void SetHandle(IntPtr handle) {
			this.handle = handle;
		}
		/// <summary>
		/// Returns the current list whatever the state, so outside Recalc this is a plain getter.
		/// The result may be null before any load or after clearing.
		/// </summary>
		public IPermanentHotPixelList CalcHotPixels(IPixelList pixels, int width, int height) {
			if (reCalcHotPixels.State.Value == PermanentHotPixelCalcState.Recalc) {
				var res = hotPixelDetector.FindHotPixels (-1, pixels, width, height);
				var cnt = res.HotPixels.Count;
				// A list of 999 or more pixels is neither stored nor kept. Results are still
				// reported and the state still returns to Idle, leaving the previous list in
				// place. Loading checks the same 999 bound.
				if (cnt < 999) {
					SimpleArray<int> lst = new SimpleArray<int> ();
					SimpleArray<byte> lstWrite = new SimpleArray<byte> ();
					// BitConverter uses the machine's byte order, which matches what
					// LoadPermanentHotPixels reads on the same platform. For example, pixels 10
					// and 2050 give 12 bytes: count 2, then 10, then 2050.
					lstWrite.AddRange (BitConverter.GetBytes (cnt));
					foreach (var p in res.HotPixels) {
						lst.Add (p.PixelIndex, true);
						lstWrite.AddRange (BitConverter.GetBytes (p.PixelIndex));
					}
					// The in-memory list changes only when the write succeeds, so it stays in step
					// with the stored copy.
					if (ArtemisDLLWrapper.InfinityWriteEEP (handle, lstWrite)) {
						hotPixels = new PermanentHotPixelList (lst, width, height);
						hasHotPixels.Value = hotPixels.Pixels.Count > 0;
					}
				}
				hotPixelCalcFinished.FireUpdated (res);
				reCalcHotPixels.SetState (PermanentHotPixelCalcState.Idle);
			}
			return hotPixels;
		}
		/// <summary>
		/// Drops the current list first, so any early return leaves hotPixels null. It reads only
		/// from a device whose name is exactly "Infinity".
		/// </summary>
		private void LoadPermanentHotPixels(int iDevice, IntPtr handle, int width, int height) {
			hotPixels = null;
			string name;
			var res = dll.DeviceName (iDevice, out name);
			if (!res)
				return;

			if (name != "Infinity")
				return;

			IArray<byte> bytes;
			if (!ArtemisDLLWrapper.InfinityReadEEP (handle, out bytes))
				return;
			var arr = bytes.ToArray ();
			// A cleared store reads as FF FF FF FF, which is -1, so the count check rejects it.
			var count = BitConverter.ToInt32 (arr, 0);
			if (count <= 0 || count > 999)
				return;

			var maxPixels = width * height;
			SimpleArray<int> lst = new SimpleArray<int> ();
			for (int k=0; k<count; k++) {
				// Entry k sits after the 4-byte count, at offset (k+1)*4. Indices outside
				// 0..width*height-1 are skipped; for example, 5000 is dropped for a 64×64 frame of
				// 4096 pixels.
				var index = BitConverter.ToInt32 (arr, (k + 1) * 4);
				if (index >= 0 && index < maxPixels) {
					lst.Add (index, true);
				}
			}
			hotPixels = new PermanentHotPixelList (lst, width, height);
			hasHotPixels.Value = hotPixels.Pixels.Count > 0;
		}

		private void OnClearHotPixels() {
			// Imaging is stopped before the stored data is overwritten. The write result is
			// ignored, and the in-memory list is dropped either way.
			startStopImage.Off.Perform ();
			hotPixels = null;
			hasHotPixels.Value = false;
			byte[] arr = new byte[4000];
			for (int k=0; k<4000; k++) {
				arr [k] = 255;
			}
			ArtemisDLLWrapper.InfinityWriteEEP (handle, new RawArray<byte>(arr));
		}
		private void OnReCalcHotPixels() {
			startStopImage.Off.Perform ();
			reCalcHotPixels.SetState (PermanentHotPixelCalcState.Recalc);
			// The end time is now plus two minutes and is published through hotPixelCalcEndTime
			// for listeners.
			hotPixelCalcEndTime.Value = timing.GetTime ().AddMinutes (2);
			var exposure = new ExposureParams ();
			exposure.SetExposureTime (TimeSpan.FromMinutes (2), null, null);
			exposure.SetXBin (1, null, null);
			exposure.SetYBin (1, null, null);
			startStopImage.On.Perform ();
		}
		/// <summary>
		/// Stops imaging and returns to Idle without touching the stored or in-memory list.
		/// </summary>
		private void OnCancelHotPixelCalc() {
			startStopImage.Off.Perform ();
			reCalcHotPixels.SetState (PermanentHotPixelCalcState.Idle);
		}

	}

}
