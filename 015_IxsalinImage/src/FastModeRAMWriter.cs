/*
 * Captures a fixed number of frames into per-frame byte buffers in memory, then hands them to a
 * background decode thread implemented by subclasses. State moves from Idle to Streaming in
 * StartStreaming, then to Decoding when the frame limit is reached or StopStreaming(true) is
 * called, and the decode thread sets it back to Idle. padlock guards the buffers and counters
 * shared between capture calls and the decode thread.
 */
using System;
using Ixsalin.Core;
using System.Threading;
using System.Diagnostics;

namespace Ixsalin.Image {
	public abstract class FastModeRAMWriter : BaseListener, IFastModeRAMWriter {
		/// <summary>
		/// tempBytes is allocated alongside tempResult. SetupArrays uses its presence, together
		/// with nTempByte, to skip reallocating.
		/// </summary>
		protected byte[] tempBytes;
		protected ushort[] tempResult;
		protected int nTempByte;
		/// <summary>
		/// Holds one buffer per frame. The buffers are reused across runs and never shrink in
		/// count.
		/// </summary>
		protected SimpleArray<byte[]> tempBuffer;
		/// <summary>
		/// Holds milliseconds since streaming started, one entry per captured frame and in capture
		/// order.
		/// </summary>
		protected SimpleArray<long> timeOffsets;
		protected object padlock;

		protected ThreadSafeSmartHandler<FastModeTempFileWriterState> state;
		protected int nTempImages;
		protected int nTempImagesMax;
		protected ThreadSafeProgress streamProgress;
		protected ThreadSafeProgress decodeProgress;

		protected Thread decodeThread;
		protected AutoResetEvent decodeARE;
		protected bool isDecodeThreadFinished;
		protected bool cancelDecode;

		protected ICamera2 camera;
		protected string filepath;
		protected string filename;

		protected Stopwatch offsetSW;

		protected SmartHandler<ushort[]> decodedImage;

		protected abstract void Thread_DecodeMain();

		public FastModeRAMWriter(ITimingHelper timing) {
			padlock = new object();
			state = new ThreadSafeSmartHandler<FastModeTempFileWriterState>(timing, FastModeTempFileWriterState.Idle);
			// The decode loops read this flag once per frame.
			CancelDecode = new SmartAction(delegate { cancelDecode = true; });

			nTempImages = 0;
			nTempImagesMax = 0;

			offsetSW = new Stopwatch();

			streamProgress = new ThreadSafeProgress(timing);
			decodeProgress = new ThreadSafeProgress(timing);
			decodedImage = new SmartHandler<ushort[]>();
			isDecodeThreadFinished = false;
			decodeARE = new AutoResetEvent(false);
			decodeThread = new Thread(new ThreadStart(Thread_DecodeMain));
			decodeThread.Start();

			tempBuffer = new SimpleArray<byte[]>();
			timeOffsets = new SimpleArray<long>();
		}

		protected override void DoShutdown() {
			base.DoShutdown();
			isDecodeThreadFinished = true;
			decodeARE.Set();
		}

		public void StartStreaming(int maxImages, int nPixel, ICamera2 camera, string filepath, string filename) {
			// A call while streaming or decoding is ignored.
			if (state.Value != FastModeTempFileWriterState.Idle)
				return;

			this.camera = camera;
			this.filepath = filepath;
			this.filename = filename;

			//stop capture

			StopStreaming(false);
			offsetSW.Restart();

			lock (padlock) {
				//setup RAM buffer mem
				SetupArrays(nPixel);
				nTempImages = 0;
				nTempImagesMax = maxImages;
				streamProgress.Start(0);
				state.Value = FastModeTempFileWriterState.Streaming;
			}

			//allocate mem now
			for (int i = 0; i < tempBuffer.Count; i++) {
				if (tempBuffer[i].Length < nPixel * 2) {
					tempBuffer = new SimpleArray<byte[]>();
					break;
				}
			}
			// Grows the set to maxImages buffers. A later, smaller run keeps the extra buffers.
			if (maxImages > tempBuffer.Count) {
				int span = maxImages - tempBuffer.Count;
				for (int i = 0; i < span; i++) {
					tempBuffer.Add(new byte[nPixel * 2], true);
				}
			}
		}

		public void StopStreaming(bool decode) {
			offsetSW.Reset();
			// With decode true, only a run that is still streaming is handed to the decoder. Any
			// other case goes straight to Idle.
			if (decode && state.Value == FastModeTempFileWriterState.Streaming) {
				Decode();
				return;
			}

			state.Value = FastModeTempFileWriterState.Idle;
		}

		public void AddImage(IntPtr imagePointer) {
			if (state.Value != FastModeTempFileWriterState.Streaming)
				return;

			lock (padlock) {
				using (IBytePointer src = new SafeBytePointerIntPtr(imagePointer, 0)) {
					// Writes into the slot for the next frame index.
					using (IBytePointer dest = new SafeBytePointer(tempBuffer[nTempImages], 0)) {
						MemoryHelper.Copy(src, dest, nTempByte);
					}
				}
				timeOffsets.Add(offsetSW.ElapsedMilliseconds, true);
				// With nTempImagesMax = 100, the 100th frame raises nTempImages to 100, which
				// stops the camera and starts decoding.
				if (++nTempImages >= nTempImagesMax) {
					streamProgress.Complete();
					camera.StartStopImage.Off.Perform();
					Decode();
				} else {
					streamProgress.UpdatePercent(nTempImages, nTempImagesMax);
				}
			}
		}

		/// <summary>
		/// The state is set to Decoding before the signal because the decode loops skip any wake-up
		/// that does not find that state.
		/// </summary>
		private void Decode() {
			decodeProgress.Start(0);
			cancelDecode = false;
			state.Value = FastModeTempFileWriterState.Decoding;
			//hand decoding over to the thread
			decodeARE.Set();
		}

		private void SetupArrays(int nPixel) {
			// Two bytes per pixel, matching ushort samples.
			int byteLength = nPixel * 2;

			if (tempBytes != null && nTempByte == byteLength)
				return;

			nTempByte = byteLength;
			tempBytes = new byte[byteLength];
			tempResult = new ushort[nPixel];
		}

		public ISmartHandler<FastModeTempFileWriterState> State { get { return state; } }
		public ISmartAction CancelDecode { get; private set; }
		public IProgress StreamProgress { get { return streamProgress; } }
		public IProgress DecodeProgress { get { return decodeProgress; } }
	}
}
