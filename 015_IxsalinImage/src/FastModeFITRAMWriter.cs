/*
 * Decodes frames buffered in RAM into numbered FIT files on the base class's decode thread. One
 * FITS header is built from the camera's current settings, and then only its observation time is
 * changed for each frame. Every run ends in Idle with the offsets cleared, whether it finishes, is
 * cancelled or throws.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image {
	public class FastModeFITRAMWriter : FastModeRAMWriter, IFastModeRAMWriter {
		private FITSHeader fitsHeader;
		private DateTime start;

		public FastModeFITRAMWriter(ITimingHelper timing)
			: base(timing) {
		}

		protected override void Thread_DecodeMain() {
			while (!isDecodeThreadFinished) {
				//wait for numTempImages from slave thread
				decodeARE.WaitOne();
				if (isDecodeThreadFinished)
					return;

				lock (padlock) {
					if (state.Value != FastModeTempFileWriterState.Decoding)
						continue;

					// This is taken when decoding begins, so each frame's DateObs is the decode
					// start plus that frame's capture offset, not its true capture time.
					start = DateTime.Now;
					
					ImageDetails details = new ImageDetails(
						camera.Subframe.X.Value.Value,
						camera.Subframe.Y.Value.Value,
						camera.Subframe.Width.Value.Value,
						camera.Subframe.Height.Value.Value,
						camera.XBin.Value.Value,
						camera.YBin.Value.Value,
						camera.PixelMicronsX.Value,
						camera.PixelMicronsY.Value,
						camera.ExposureTime.Value.Value,
						DateTime.Now,
						camera.BayerOffsetX.Value,
						camera.BayerOffsetY.Value);

					fitsHeader = new FITSHeader(details, camera.ColourType.Value == CameraColourType.Colour, false);


					if (state.Value != FastModeTempFileWriterState.Decoding)
						continue;


					int n = 0;
					try {
						// The loop stops early once CancelDecode has set the flag, and the finally
						// block still runs.
						for (int i = 0; i < nTempImages; i++) {
							if (cancelDecode)
								break;

							using (IBytePointer src = new SafeBytePointer(tempBuffer[i], 0)) {
								using (IBytePointer dest = new SafeBytePointer(tempResult, 0)) {
									// Copies nTempByte bytes, which is two bytes per pixel, out of
									// the frame's byte buffer into the shared ushort array that
									// gets saved.
									MemoryHelper.Copy(src, dest, nTempByte);
								}
							}

							decodeProgress.UpdatePercent(i, nTempImages);

							// For example, a frame captured 250 ms after streaming started gets
							// start + 250 ms as its observation time.
							fitsHeader.DateObs = start.AddMilliseconds(timeOffsets[i]);
							FITSParser.SaveFitsFile(String.Format("{0}\\{1}{2}.fit",
								filepath, filename, n),
								fitsHeader, tempResult, false);
							n++;
						}
					} catch(Exception e) {
						System.Diagnostics.Trace.TraceError(e.ToString());
					}finally {
						decodeProgress.Complete();
						state.Value = FastModeTempFileWriterState.Idle;
						timeOffsets.Clear();
					}
				}
			}
		}
	}
}
