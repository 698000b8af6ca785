/*
 * Decodes frames buffered in RAM into numbered TIFF files on the base class's decode thread. Each
 * frame's bytes are copied into the shared ushort array, wrapped in a MonoImage and saved. Every
 * frame uses one ImageDetails built when decoding starts, so all files carry the same time.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image {
	public class FastModeTIFFRAMWriter : FastModeRAMWriter, IFastModeRAMWriter {
		public FastModeTIFFRAMWriter(ITimingHelper timing)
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

					int n = 0;
					// The state is checked again after reading the camera settings, and the run is
					// skipped if it has left Decoding.
					if (state.Value != FastModeTempFileWriterState.Decoding)
						continue;

					try {
						for (int i = 0; i < nTempImages; i++) {
							if (cancelDecode)
								break;

							using (IBytePointer src = new SafeBytePointer(tempBuffer[i], 0)) {
								using (IBytePointer dest = new SafeBytePointer(tempResult, 0)) {
									MemoryHelper.Copy(src, dest, nTempByte);
								}
							}

							// Progress is updated before each save using the zero-based index, so
							// it tops out at (n-1)/n. Complete in the finally block brings it to
							// full.
							decodeProgress.UpdatePercent(i, nTempImages);
							// The same tempResult array is reused for every frame, so each save
							// must finish before the next copy overwrites it.
							MonoImage image = new MonoImage(details, tempResult);
							BitmapSaver.SaveMono(String.Format("{0}\\{1}{2}.tiff",
																filepath, filename, n),
																ImageSaveType.TIFF,
																image);


							n++;
						}
					} catch (Exception e) {
						System.Diagnostics.Trace.TraceError(e.ToString());
					}finally {
						decodeProgress.Complete();
						// This returns to Idle and clears the offsets even after a cancel or a
						// failed save, so a new run can start.
						state.Value = FastModeTempFileWriterState.Idle;
						timeOffsets.Clear();
					}
				}
			}
		}
	}
}
