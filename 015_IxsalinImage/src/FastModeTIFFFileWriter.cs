using System;
using System.Collections.Generic;
using Ixsalin.Core;

namespace Ixsalin.Image {
	public class FastModeTIFFFileWriter : FastModeFileWriter {
		private int tiffNum;
		private ushort[] intermediate;

		public FastModeTIFFFileWriter(ITimingHelper timing)
			: base(timing) {
		}

		protected override void Thread_Main() {
			while (!isShutdown) {
				are.WaitOne();
				if (isShutdown) {
					return;
				}

				imageDetails = new ImageDetails(camera.Subframe.X.Value.Value, camera.Subframe.Y.Value.Value,
					width, height, camera.XBin.Value.Value, camera.YBin.Value.Value, camera.PixelMicronsX.Value, camera.PixelMicronsY.Value, camera.ExposureTime.Value.Value,
					DateTime.Now, camera.BayerOffsetX.Value, camera.BayerOffsetY.Value);

				bool isFinished = false;
				while (!isFinished) {
					//cannot neatly implement wait/signal logic so lock step it
					//this thread is waiting for this data anyway
					lock (padlock) {
						if (numAdded > 0) {
							intermediate = new ushort[tempResult.Length];
							tempResult.CopyTo(intermediate, 0);
							numAdded = 0;
						}
					}

					if (isWriting) {
						if (numWritten >= maxFrames) {
							//done, don't write
							isWriting = false;
							//should already have stopped image, but there is a timing condition to elimate
							camera.StartStopImage.Off.Perform();
						}
						else if (intermediate != null) {
							imageDetails.DateObs = DateTime.Now;
							MonoImage image = new MonoImage(imageDetails, intermediate);
							BitmapSaver.SaveMono(
													String.Format("{0}\\{1}{2}.tiff", filepath, filename, tiffNum),
													ImageSaveType.TIFF,
													image
												);
							tiffNum++;
							numWritten++;
							intermediate = null;
							progress.UpdatePercent(numWritten, maxFrames);
						}
					}

					if (!isWriting) {
						//don't actually need a padlock to reset the index
						//since this thread deals with it explicity and has finished writing
						numWritten = 0;
						isFinished = true;
						tiffNum = 0;
					}
				} //while(!finished)
			} //while(!shutdown)
		}
	}
}
