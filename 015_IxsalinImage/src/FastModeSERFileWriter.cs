using System;
using System.Collections.Generic;
using Ixsalin.Core;

namespace Ixsalin.Image {
	public class FastModeSERFileWriter : FastModeFileWriter {
		private ushort[] intermediate;
		private SERCreator creator;

		public FastModeSERFileWriter(ITimingHelper timing)
			: base(timing) {
			creator = new SERCreator();
		}

		protected override void Thread_Main() {
			while (!isShutdown) {
				are.WaitOne();
				if (isShutdown) {
					return;
				}

				string path = String.Format("{0}\\{1}.ser", filepath, filename);
				creator.Open(path, width, height, camera, maxFrames);
		
				bool isFinished = false;
				try {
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
							creator.WriteFrame(intermediate);
							numWritten++;
							intermediate = null;
							progress.UpdatePercent(numWritten, maxFrames);
						}
					}

					if (!isWriting) {
						//don't actually need a padlock to reset the index
						//since this thread deals with it explicity and has finished writing
						creator.Close(numWritten);
						numWritten = 0;
						isFinished = true;
					}
				} //while(!finished)
				}
				catch (Exception) {
					isWriting = false;
				}
				finally {
					if (!isFinished) {
						creator.Close(numWritten);
						numWritten = 0;
					}
				}
			} //while(!shutdown)
		}
	}
}
