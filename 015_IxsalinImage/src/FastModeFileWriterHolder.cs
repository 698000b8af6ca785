/*
 * Holds a swappable IFastModeFileWriter and forwards streaming calls to it. Progress and State are
 * holder objects that are rebound on each Set, so observers keep the same references while the
 * underlying writer changes.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Image {
	public class FastModeFileWriterHolder : BaseHolder, IFastModeFileWriter {
		private IFastModeFileWriter fastModeFileWriter;
		private ProgressHolder progress;
		private SmartHandlerHolder<FastModeTempFileWriterState> state;

		public FastModeFileWriterHolder() : base(false) {
			progress = new ProgressHolder();
			state = new SmartHandlerHolder<FastModeTempFileWriterState>();
		}

		/// <summary>
		/// Passing null unbinds progress and state. The forwarding methods below need a writer to
		/// be set, or they throw on the null reference.
		/// </summary>
		public void Set(IFastModeFileWriter writer) {
			fastModeFileWriter = writer;
			if (writer != null) {
				progress.Set(writer.Progress);
				state.SetHandler(writer.State);
			} else {
				progress.Clear();
				state.Clear();
			}
		}

		public void Clear() {
			Set(null);
		}
		
		public void AddImage(IntPtr pointer) {
			fastModeFileWriter.AddImage(pointer);
		}
		
		public void StartStreaming(int nMaxImage, int nPixel, ICamera2 camera, string filepath, string filename) {
			fastModeFileWriter.StartStreaming(nMaxImage, nPixel, camera, filepath, filename);
		}
		
		public void StopStreaming() {
			fastModeFileWriter.StopStreaming();
		}
		
		public IProgress Progress {
			get { return progress; }
		}
		
		public ISmartHandler<FastModeTempFileWriterState> State {
			get { return state; }
		}
	}
}
