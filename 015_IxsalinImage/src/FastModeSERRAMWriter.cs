/*
 * Decodes frames buffered in RAM into a single .ser file on the base class's decode thread. The
 * file is opened with nTempImagesMax as the expected frame count, and each byte buffer is written
 * as a frame in capture order.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image {
	public class FastModeSERRAMWriter : FastModeRAMWriter, IFastModeRAMWriter {
		private SERCreator creator;

		public FastModeSERRAMWriter(ITimingHelper timing)
			: base(timing) {
				creator = new SERCreator();
		}

		protected override void Thread_DecodeMain() {
			while (!isDecodeThreadFinished) {
				//wait for numTempImages from slave thread
				decodeARE.WaitOne();
				if (isDecodeThreadFinished)
					return;

				lock(padlock) {
					if (state.Value != FastModeTempFileWriterState.Decoding)
						continue;

					int n = 0;
					bool opened = false;
					try {
						creator.Open(String.Format("{0}/{1}.ser", filepath, filename),
							camera.Subframe.Width.Value.Value,
							camera.Subframe.Height.Value.Value,
							camera,
							nTempImagesMax);
						opened = true;

						for (int i = 0; i < nTempImages; i++) {
							if (cancelDecode)
								break;
							creator.WriteFrame(tempBuffer[i]);
							// n counts only frames actually written, so Close records the true
							// count after a cancel or an exception.
							n++;
							decodeProgress.UpdatePercent(i, nTempImages);
						}
					} catch (Exception e) {
						System.Diagnostics.Trace.TraceError(e.ToString());
					} finally {
						// Close runs only if Open succeeded, while progress and the return to Idle
						// happen in every case.
						if (opened)
							creator.Close(n);
						decodeProgress.Complete();
						state.Value = FastModeTempFileWriterState.Idle;
					}
				}
			}
		}
	}
}
