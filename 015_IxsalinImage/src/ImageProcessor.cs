/*
 * Turns raw camera frames into images on a background thread and publishes the latest result for
 * polling. The outer Update strips permanent hot pixels from unbinned frames, passes the frame to
 * the auto-saver, queues it for the worker and then saves details. The worker wakes on an
 * AutoResetEvent, takes the queued commands and a copy of the frame and settings under inPadlock,
 * builds a mono image or debayers a colour one, and stores it under outPadlock. A repeating Cycle
 * pulls any new result into the Image handler and the FWHM monitor.
 */
using System;
using System.Diagnostics;
using System.Threading;

using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class ImageProcessor : BaseTimeListener, IImageProcessor
	{
		/// <summary>
		/// Fields prefixed t_ belong to the worker's processing step, in fields form the input side
		/// guarded by inPadlock, and out fields form the output side guarded by outPadlock.
		/// </summary>
		private class ImageProcessorThread : IShutdown
		{
			private enum DuskImageProcessorCommands
			{
				Update,
				ResetFWHM
			}

			public ImageProcessorThread(ITimingHelper timing, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null)
			{
				inPadlock = new object();
				are = new AutoResetEvent(false);

				inImage = new RawImageTransfer(memoryMappedFileFactory);
				inSettings = new ImageProcessorSettings();

				t_Image = null;

				t_P1 = new PixelList();
				t_P2 = new PixelList();
				t_P3 = new PixelList();

				t_Debayer = new Debayer3(new HotPixelRemoverColourPreDebayer2Empty());

				t_Settings = new ImageProcessorSettings();

				t_QualityEvaluator = new ImageQualityEvaluator();
				t_QualityEvaluator.RejectionLevel = 100;

				t_FWHMCalculator = new FWHMCalculator();
				t_FWHMMonitor = new FWHMMonitor();

				outPadlock = new object();

				outImage = new ImageTransfer(null);

				outFWHMMonitor = new FWHMMonitor();

				commands = new SwitchList<DuskImageProcessorCommands>();

				isProcessing = new ThreadSafeSmartHandler<bool>(timing, false);
				canAddImage = new ThreadSafeSmartHandler<bool>(timing, true);

				starExtractor = new StarExtractorBasic();

				// isRunning must be true before Start, or Thread_Main's while loop would end at
				// once.
				var thread = new Thread(this.Thread_Main);
				isRunning = true;
				thread.Start();

				sw = new Stopwatch();
				sw.Start();
			}

			public void Shutdown()
			{
				isRunning = false;
				are.Set();
			}

			public void Update(IRawImage image, IImageProcessorSettings settings)
			{
				lock (inPadlock)
				{
					// canAddImage stays false until the worker has taken this frame out of
					// inImage.
					canAddImage.Value = false;
					inImage.Set(image);
					inSettings.SetFrom(settings);

					commands.RemoveAndAdd(DuskImageProcessorCommands.Update);
				}
				sw.Restart();
				are.Set();
			}

			public void ResetFWHM()
			{
				lock (inPadlock)
				{
					commands.RemoveAndAdd(DuskImageProcessorCommands.ResetFWHM);
				}
				are.Set();
			}

			public void Thread_Main()
			{
				while (isRunning)
				{
					// An AutoResetEvent releases one wait per signal, and several signals before
					// the wait count as a single wake-up, so commands are handled as a batch.
					are.WaitOne();

					if (!isRunning)
					{
						return;
					}

					IArray<DuskImageProcessorCommands> commandsToProcess;

					lock (inPadlock)
					{
						commandsToProcess = commands.Switch();

						foreach (DuskImageProcessorCommands com in commandsToProcess)
						{
							if (com == DuskImageProcessorCommands.Update)
							{
								t_RawImage = inImage.Get();
								t_Settings.SetFrom(inSettings);

								canAddImage.Value = true;

								// Only the first Update in the batch copies input, and it does so
								// while still holding inPadlock.
								break;
							}
						}
					}

					// Processing runs outside inPadlock, so callers of Update and ResetFWHM do not
					// wait for debayering.
					foreach (DuskImageProcessorCommands com in commandsToProcess)
					{
						switch (com)
						{
							case DuskImageProcessorCommands.Update:

								isProcessing.SetTrue();
								SetImage(
									Performance.App.TimeFunction(IxsalinImagePerformanceSections.ImageProcessor_DoUpdate, Thread_DoUpdate)
									);
								isProcessing.SetFalse();

								break;
							case DuskImageProcessorCommands.ResetFWHM:

								t_FWHMMonitor.Reset();

								break;
						}
					}
				}
			}

			/// <summary>
			/// Mono frames are wrapped directly with no hot-pixel remover. Colour frames go through
			/// Debayer3, which is given the three reusable PixelLists. An unknown type yields null,
			/// and SetImage still publishes that null.
			/// </summary>
			private IImage Thread_DoUpdate()
			{
				var sw = Stopwatch.StartNew();

				var t = t_RawImage.Type;

				switch (t)
				{
					case ImageType.Mono:
						t_Image = new MonoImage(
							t_RawImage.Details,
							t_RawImage.Pixels,
							HotPixelRemoversMono.None
							);
						break;

					case ImageType.Colour:
						t_Image = t_Debayer.CreateImage(
							t_RawImage.Details,
							t_RawImage.BinningInfo,
							t_RawImage.Pixels,
							t_P1,
							t_P2,
							t_P3
							);
						break;

					default:
						return null;
				}

				return t_Image;
			}

			private void SetImage(IImage image)
			{
				lock (outPadlock)
				{
					outImage.Set(image);
					// The FWHM monitor is copied under the same lock as the image, so a reader
					// gets both from one update.
					outFWHMMonitor.CopyFrom(t_FWHMMonitor);
				}
			}

			/// <summary>
			/// Called from the outer Cycle. It copies out only when outImage reports a new image,
			/// and in that case it forces a garbage collection after releasing the lock.
			/// </summary>
			public void GetResults(ISetableSmartHandler<IImage> stackedImage, FWHMMonitor fwhmMonitor)
			{
				bool newImage = false;

				lock (outPadlock)
				{
					var im = outImage.Get(out newImage);
					if (newImage)
					{
						stackedImage.Value = im;
						fwhmMonitor.CopyFrom(outFWHMMonitor);
					}
				}

				if (newImage)
				{
					GC.Collect();
				}
			}

			public IFWHMMonitor FWHMMonitor
			{
				get
				{
					return t_FWHMMonitor;
				}
			}

			public ISmartHandler<bool> IsProcessing
			{
				get
				{
					return isProcessing;
				}
			}

			private ImageQualityEvaluator t_QualityEvaluator;
			private FWHMCalculator t_FWHMCalculator;
			private FWHMMonitor t_FWHMMonitor;
			private ThreadSafeSmartHandler<bool> isProcessing;
			private ThreadSafeSmartHandler<bool> canAddImage;

			private object inPadlock;
			private AutoResetEvent are;

			private bool isRunning;

			private RawImageTransfer inImage;
			private ImageProcessorSettings inSettings;

			private SwitchList<DuskImageProcessorCommands> commands;

			private IRawImage t_RawImage;
			private IImage t_Image;
			private ImageProcessorSettings t_Settings;
			private Debayer3 t_Debayer;
			PixelList t_P1;
			PixelList t_P2;
			PixelList t_P3;

			private object outPadlock;
			private ImageTransfer outImage;
			private FWHMMonitor outFWHMMonitor;

			private StarExtractorBasic starExtractor;
			private Stopwatch sw;
		}

		private IAutoSaver autoSaver;
		private ImageProcessorThread imageProcessor;
		private FWHMMonitor fwhmMonitor;
		private SmartHandler<IImage> image;

		public ImageProcessor(ITimingHelper timing, IAutoSaver autoSaver, IIxsalinMemoryMappedFileFactory memoryMappedFileFactory = null)
			: base(timing)
		{
			this.autoSaver = autoSaver;
			this.image = new SmartHandler<IImage>();

			fwhmMonitor = new FWHMMonitor();

			Settings = new ImageProcessorSettings();

			imageProcessor = AddChild(new ImageProcessorThread(timing, memoryMappedFileFactory));

			AddRepeat(Cycle, "DuskImageProcessor-Cycle");
		}

		private void Cycle()
		{
			imageProcessor.GetResults(image, fwhmMonitor);
		}

		public void Update(IRawImage rawImage)
		{
			RemovePermanentHotPixels(rawImage);

			// Saving runs after hot-pixel removal and before the frame is queued, so the saved
			// pixels already have permanent hot pixels removed.
			autoSaver.SaveImage(rawImage.Details, rawImage.Pixels, rawImage.Type == ImageType.Colour);

			imageProcessor.Update(rawImage, Settings);

			autoSaver.SaveDetails();
		}

		public void ResetFWHM()
		{
			imageProcessor.ResetFWHM();
		}

		/// <summary>
		/// Example: a 2x1 binned frame is left untouched, while a 1x1 frame has its own hot pixel
		/// list applied.
		/// </summary>
		private static void RemovePermanentHotPixels(IRawImage rawImage)
		{
			if (rawImage.Details.XBin > 1 || rawImage.Details.YBin > 1)
			{
				return;
			}

			PermanentHotPixelRemover.App.RemoveHotPixels(rawImage, rawImage.HotPixels.Pixels);
		}

		public ISmartHandler<IImage> Image
		{
			get
			{
				return image;
			}
		}

		public IFWHMMonitor FWHMMonitor
		{
			get
			{
				return fwhmMonitor;
			}
		}

		public IImageProcessorSettings Settings { get; private set; }
	}
}
