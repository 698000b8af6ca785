/*
 * Holds a swappable IFastModeRAMWriter and forwards capture and decode calls to it. Its cancel
 * action, both progress objects and its state are holder objects, so observers keep stable
 * references while the underlying writer is replaced or cleared.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Image {
	public class FastModeRAMWriterHolder : BaseHolder, IFastModeTempFileWriter {
		private IFastModeRAMWriter writer;
		private SmartActionHolder cancelDecode;
		private ProgressHolder streamProgress;
		private ProgressHolder decodeProgress;
		private SmartHandlerHolder<FastModeTempFileWriterState> state;

		public FastModeRAMWriterHolder() : base(false) {
			cancelDecode = new SmartActionHolder(null);
			streamProgress = new ProgressHolder();
			decodeProgress = new ProgressHolder();
			state = new SmartHandlerHolder<FastModeTempFileWriterState>();
		}

		public void Clear() {
			Set(null);
		}

		/// <summary>
		/// With a non-null writer, every holder is bound to that writer's matching member. With
		/// null, every holder is cleared.
		/// </summary>
		public void Set(IFastModeRAMWriter writer) {
			this.writer = writer;
			if (writer != null) {
				cancelDecode.SetAction(writer.CancelDecode);
				streamProgress.Set(writer.StreamProgress);
				decodeProgress.Set(writer.DecodeProgress);
				state.SetHandler(writer.State);
			} else {
				cancelDecode.Clear();
				streamProgress.Clear();
				decodeProgress.Clear();
				state.Clear();
			}
		}

		/// <summary>
		/// A writer must be set before these forwarding calls, or they throw on the null reference.
		/// </summary>
		public void AddImage(IntPtr pointer) {
			writer.AddImage(pointer);
		}

		public void StartStreaming(int nMaxImage, int nPixel, ICamera2 camera, string filepath, string filename) {
			writer.StartStreaming(nMaxImage, nPixel, camera, filepath, filename);
		}

		/// <summary>
		/// Passing true asks the writer to decode what it has captured, as long as it is still
		/// streaming.
		/// </summary>
		public void StopStreaming(bool decode) {
			writer.StopStreaming(decode);
		}

		public ISmartAction CancelDecode {
			get { return cancelDecode; }
		}

		public IProgress StreamProgress {
			get { return streamProgress; }
		}

		public IProgress DecodeProgress {
			get { return decodeProgress; }
		}

		public ISmartHandler<FastModeTempFileWriterState> State {
			get { return state; }
		}
	}
}
