/*
 * Base for writers that save frames while streaming. The constructor starts a worker thread
 * running the subclass's Thread_Main. StartStreaming sets up sizes and paths and then signals that
 * thread. AddImage copies each incoming frame into tempResult under padlock, and the worker copies
 * it out and writes it. DoShutdown sets isShutdown and signals so that the waiting thread can
 * return.
 */
using System;
using Ixsalin.Core;
using System.Threading;

namespace Ixsalin.Image {
	public abstract class FastModeFileWriter : BaseListener, IFastModeFileWriter {
		protected Thread thread;
		protected AutoResetEvent are;
		protected object padlock;
		protected bool isShutdown;
		protected bool isWriting;
		protected ushort[] tempResult;
		/// <summary>
		/// maxFrames is the number of frames to write before the worker stops itself. numWritten
		/// counts frames written in the current run. numAdded counts frames copied in since the
		/// worker last took one.
		/// </summary>
		protected int maxFrames;
		protected int numWritten;
		protected int numAdded;

		protected ImageDetails imageDetails;
		protected int width;
		protected int height;
		protected string filename;
		protected string filepath;
		protected ICamera2 camera;

		protected ThreadSafeProgress progress;
		protected SmartHandler<FastModeTempFileWriterState> state;

		public FastModeFileWriter(ITimingHelper timing) {
			isShutdown = false;
			are = new AutoResetEvent(false);
			padlock = new object();
			isWriting = false;
			state = new SmartHandler<FastModeTempFileWriterState>(FastModeTempFileWriterState.Idle);
			progress = new ThreadSafeProgress(timing);
			// The worker blocks on are until StartStreaming or DoShutdown signals it.
			thread = new Thread(new ThreadStart(Thread_Main));
			thread.Start();
		}

		protected override void DoShutdown() {
			isShutdown = true;
			are.Set();
		}

		protected abstract void Thread_Main();

		public void AddImage(IntPtr pointer) {
			// Frames arriving when no run is active are dropped before the lock is taken.
			if (!isWriting)
				return;

			lock (padlock) {
				using (SafeUShortPointerIntPtr src = new SafeUShortPointerIntPtr(pointer, 0)) {
					using (IUShortPointer dest = new SafeUShortPointer(tempResult, 0)) {
						// Copies width*height pixels, so the nPixel passed to StartStreaming must
						// be at least that. Each call overwrites tempResult, so if two frames
						// arrive before the worker copies, only the later one remains.
						MemoryHelper.Copy(src, dest, width * height);
					}
				}
				numAdded++;
			}
		}

		public void StartStreaming(int nMaxImage, int nPixel, ICamera2 camera, string filepath, string filename) {
			isWriting = true;
			this.maxFrames = nMaxImage;
			this.camera = camera;
			this.width = camera.Subframe.Width.Value.Value;
			this.height = camera.Subframe.Height.Value.Value;
			this.filename = filename;
			this.filepath = filepath;
			// A new buffer is allocated on every call, sized by nPixel rather than by width and
			// height.
			tempResult = new ushort[nPixel];

			state.Value = FastModeTempFileWriterState.Streaming;
			are.Set();
		}

		public void StopStreaming() {
			// Clearing isWriting is enough to stop the run; the worker sees it on its next pass
			// and finishes.
			isWriting = false;
			state.Value = FastModeTempFileWriterState.Idle;
		}

		public IProgress Progress {
			get { return progress; }
		}

		public ISmartHandler<FastModeTempFileWriterState> State {
			get { return state; }
		}
	}
}
