/*
 * Turns camera image events into display values: an images-per-second rate measured from the first
 * image of a capture run, and one text line per named performance section read from the shared
 * Performance.App registry. The constructor creates every handler and then subscribes OnImage to
 * ImageGenerated and OnCameraStatusUpdated to the camera status. Each generated image bumps the
 * counter, recomputes the rate and then calls Update once per section, so the timings shown change
 * only when an image arrives. Entering Standby, which each capture run starts from, clears both the
 * counter and the registry, so the run's first image opens a new measurement window.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Image;


namespace BrivaRel.Model
{
	/// <summary>
	/// Exposes only the measured image rate; the per-section timing properties further down are
	/// reachable only through the concrete BrivaRelAppStats type.
	/// </summary>
	public interface IBrivaRelAppStats
	{
		ISmartHandler<double> FPSImageGenerated{ get; }
	}
	
	public class BrivaRelAppStats : BaseListener, IBrivaRelAppStats
	{
		/// <summary>
		/// Kept so FPSCamera can hand out the camera's own rate handler instead of computing one
		/// here.
		/// </summary>
		private ICamera2 camera;

		/// <summary>
		/// Images seen since the current window opened; zero means the next image opens a new
		/// window rather than producing a rate.
		/// </summary>
		private int nImage;
		/// <summary>
		/// Time of the image that opened the window; only meaningful while nImage is above zero.
		/// </summary>
		private DateTime firstImageTime;
		
		/// <summary>
		/// Holds the computed rate; stays at 0 until a second image arrives within a window.
		/// </summary>
		private SmartHandler<double> fpsImageGenerated;
		
		/// <summary>
		/// Each string handler mirrors one section of the performance registry as "count mean",
		/// filled in by Update; they start empty and keep their last text whenever their section is
		/// not found.
		/// </summary>
		private SmartHandler<string> imageCycle;
		private SmartHandler<string> newImageTotal;
		private SmartHandler<string> doStartImage;
		private SmartHandler<string> downloadTime;
		private SmartHandler<string> fireImage;
		private SmartHandler<string> createImage;
		
		private SmartHandler<string> debayer3CreateImage;
		private SmartHandler<string> debayer3CreateImage1;
		private SmartHandler<string> debayer3CreateImage2;
		
		private SmartHandler<string> waitForStartExposure;
		private SmartHandler<string> setPixelStretcher;
		private SmartHandler<string> setColourBalance;
		
		private SmartHandler<string> statsCalcPixelValue;
		private SmartHandler<string> statsCalcMeanAndSD;
		
		private SmartHandler<string> pixelHistogramCalculate;
		
		private SmartHandler<string> imageFilterThreadMain;
		private SmartHandler<string> imageFilterThreadMainGetFilterInfo;
		private SmartHandler<string> imageFilterThreadMainPerform;
		private SmartHandler<string> imageFilterThreadMainFinish;
		
		private SmartHandler<string> postImageFilter;
		private SmartHandler<string> postImageFilterUpdatePre;
		private SmartHandler<string> postImageFilterUpdatePost;
		
		private SmartHandler<string> bitmapManager;
		
		private SmartHandler<string> imageHistogramViewerRedraw;
		private SmartHandler<string> imageHistogramViewerRedrawGradientLine;		
		private SmartHandler<string> imageHistogramViewerRedrawDrawTicks;		
		private SmartHandler<string> imageHistogramViewerRedrawDrawImage;
		private SmartHandler<string> imageHistogramViewerRedrawDrawImageCalcHisto;		
		private SmartHandler<string> imageHistogramViewerRedrawDrawImageSetHisto;	
		
		/// <summary>
		/// All handlers are created before the two subscriptions, so no callback can reach OnImage
		/// or Update while a handler field is still null.
		/// </summary>
		public BrivaRelAppStats(ICamera2 camera)
		{
			this.camera = camera;
			
			fpsImageGenerated = new SmartHandler<double>(0);
			
			imageCycle = new SmartHandler<string>(string.Empty);
			doStartImage = new SmartHandler<string>(string.Empty);
			newImageTotal = new SmartHandler<string>(string.Empty);
			downloadTime = new SmartHandler<string>(string.Empty);
			fireImage = new SmartHandler<string>(string.Empty);
			createImage = new SmartHandler<string>(string.Empty);
			
			debayer3CreateImage = new SmartHandler<string>(string.Empty);
			debayer3CreateImage1 = new SmartHandler<string>(string.Empty);
			debayer3CreateImage2 = new SmartHandler<string>(string.Empty);
			
			waitForStartExposure = new SmartHandler<string>(string.Empty);
			setPixelStretcher = new SmartHandler<string>(string.Empty);
			setColourBalance = new SmartHandler<string>(string.Empty);
			
			statsCalcPixelValue = new SmartHandler<string>(string.Empty);
			statsCalcMeanAndSD = new SmartHandler<string>(string.Empty);
						
			pixelHistogramCalculate = new SmartHandler<string>(string.Empty);
			
			imageFilterThreadMain = new SmartHandler<string>(string.Empty);
			imageFilterThreadMainGetFilterInfo = new SmartHandler<string>(string.Empty);
			imageFilterThreadMainPerform = new SmartHandler<string>(string.Empty);
			imageFilterThreadMainFinish = new SmartHandler<string>(string.Empty);
			
			postImageFilter = new SmartHandler<string>(string.Empty);
			postImageFilterUpdatePre = new SmartHandler<string>(string.Empty);
			postImageFilterUpdatePost = new SmartHandler<string>(string.Empty);
			
			bitmapManager = new SmartHandler<string>(string.Empty);
			
			imageHistogramViewerRedraw = new SmartHandler<string>(string.Empty);
			imageHistogramViewerRedrawGradientLine = new SmartHandler<string>(string.Empty);		
			imageHistogramViewerRedrawDrawTicks = new SmartHandler<string>(string.Empty);		
			imageHistogramViewerRedrawDrawImage = new SmartHandler<string>(string.Empty);
			imageHistogramViewerRedrawDrawImageCalcHisto = new SmartHandler<string>(string.Empty);		
			imageHistogramViewerRedrawDrawImageSetHisto = new SmartHandler<string>(string.Empty);	
		
			nImage = 0;
			
			AddListen(camera.ImageGenerated, OnImage);
			AddListen(camera.Status, OnCameraStatusUpdated, false);
		}
		
		private void OnCameraStatusUpdated(CameraStatus status)
		{
			// Starting a capture run resets the window and clears all accumulated section
			// statistics, so the means shown afterwards cover only the new run.
			if(status == CameraStatus.Standby)
			{
				nImage = 0;
				Ixsalin.Core.Performance.App.Reset();
			}
		}
		
		private void OnImage(IRawImage image)
		{
			// The first image of a window only records its timestamp, since one image gives no
			// interval to divide by.
			if(nImage == 0)
			{
				nImage = 1;
				
				// DateTime.Now is local wall-clock time, so a clock change during a run shifts the
				// measured interval.
				firstImageTime = DateTime.Now;
			}
			else
			{
				nImage++;
				
				// The rate counts every image in the window, including the first, over the seconds
				// since the first. Example: first image at t=0, eleventh at t=2.0 s gives nImage
				// 11 and 11 / 2.0 = 5.5. If two images get the same DateTime.Now value, the double
				// division yields positive infinity rather than throwing.
				fpsImageGenerated.Value = nImage/(DateTime.Now - firstImageTime).TotalSeconds;
			}
			
			// Every section's text is refreshed from the registry on each image; sections the
			// registry does not know yet are skipped by Update.
			Update(IxsalinImagePerformanceSections.ImageCycle, imageCycle);
			Update(IxsalinImagePerformanceSections.NewImageTotal, newImageTotal);
			Update(IxsalinImagePerformanceSections.DoStartImage, doStartImage);
			
			Update(IxsalinImagePerformanceSections.DownloadTime, downloadTime);
			Update(IxsalinImagePerformanceSections.FireImage, fireImage);
			Update(IxsalinImagePerformanceSections.CreateImage, createImage);
			
			Update(IxsalinImagePerformanceSections.Debayer3CreateImage, debayer3CreateImage);
			Update(IxsalinImagePerformanceSections.Debayer3CreateImage1, debayer3CreateImage1);
			Update(IxsalinImagePerformanceSections.Debayer3CreateImage2, debayer3CreateImage2);
			
			Update(IxsalinImagePerformanceSections.WaitForStartExposure, waitForStartExposure);
			Update(IxsalinImagePerformanceSections.SetPixelStretcher, setPixelStretcher);
			Update(IxsalinImagePerformanceSections.SetColourBalance, setColourBalance);
			
			Update(IxsalinImagePerformanceSections.StatsCalcPixelValue, statsCalcPixelValue);
			Update(IxsalinImagePerformanceSections.StatsCalcMeanAndSD, statsCalcMeanAndSD);
			
			Update(IxsalinImagePerformanceSections.PixelHistogramCalculate, pixelHistogramCalculate);
			
			Update(IxsalinImagePerformanceSections.ImageFilterThreadMain, imageFilterThreadMain);
			Update(IxsalinImagePerformanceSections.ImageFilterThreadMainGetFilterInfo, imageFilterThreadMainGetFilterInfo);
			Update(IxsalinImagePerformanceSections.ImageFilterThreadMainPerform, imageFilterThreadMainPerform);
			Update(IxsalinImagePerformanceSections.ImageFilterThreadMainFinish, imageFilterThreadMainFinish);
			
			Update(IxsalinImagePerformanceSections.PostImageFilter, postImageFilter);
			Update(IxsalinImagePerformanceSections.PostImageFilterUpdatePre, postImageFilterUpdatePre);
			Update(IxsalinImagePerformanceSections.PostImageFilterUpdatePost, postImageFilterUpdatePost);
			
			Update(IxsalinImagePerformanceSections.BitmapManager, bitmapManager);
			
			Update(IxsalinImagePerformanceSections.ImageHistogramViewerRedraw, imageHistogramViewerRedraw);
			Update(IxsalinImagePerformanceSections.ImageHistogramViewerRedrawGradientLine, imageHistogramViewerRedrawGradientLine);
			Update(IxsalinImagePerformanceSections.ImageHistogramViewerRedrawDrawTicks, imageHistogramViewerRedrawDrawTicks);
			Update(IxsalinImagePerformanceSections.ImageHistogramViewerRedrawDrawImage, imageHistogramViewerRedrawDrawImage);
			Update(IxsalinImagePerformanceSections.ImageHistogramViewerRedrawDrawImageCalcHisto, imageHistogramViewerRedrawDrawImageCalcHisto);
			Update(IxsalinImagePerformanceSections.ImageHistogramViewerRedrawDrawImageSetHisto, imageHistogramViewerRedrawDrawImageSetHisto);
		}
		
		/// <summary>
		/// Looks up a section by its enum key in Performance.App and writes its sample count, then
		/// its mean rounded to two decimals; for example a count of 12 with a mean of 3.456 becomes
		/// "12 3.46".
		/// </summary>
		private void Update(Enum key, SmartHandler<string> value)
		{
			IPerformanceSection section = Ixsalin.Core.Performance.App.Find(key);
			
			// A section that has not been recorded leaves the handler's previous text untouched,
			// which is empty until the first successful update.
			if(section == null)
			{
				return;
			}
			
			value.Value = string.Format("{0} {1:f2}", section.Stats.Count, section.Stats.Mean);
		}
		
		#region IBrivaRelAppStats implementation
		
		/// <summary>
		/// Passes through the camera's FastModeFPS handler, so this rate comes from the camera
		/// object, not from the image counting in OnImage.
		/// </summary>
		public ISmartHandler<double> FPSCamera
		{
			get
			{
				return camera.FastModeFPS;
			}
		}
		
		/// <summary>
		/// Returns the same instance on every call, so subscribers see each new rate set in
		/// OnImage.
		/// </summary>
		public ISmartHandler<double> FPSImageGenerated
		{
			get
			{
				return fpsImageGenerated;
			}
		}
		
		/// <summary>
		/// Each of these getters returns the same handler for the object's lifetime, so a binding
		/// made once keeps receiving the text written by Update.
		/// </summary>
		public ISmartHandler<string> ImageCycle
		{
			get
			{
				return imageCycle;
			}
		}
		
		public ISmartHandler<string> DoStartImage
		{
			get
			{
				return doStartImage;
			}
		}
		
		public ISmartHandler<string> NewImageTotal
		{
			get
			{
				return newImageTotal;
			}
		}
		
		public ISmartHandler<string> DownloadTime
		{
			get
			{
				return downloadTime;
			}
		}
		
		public ISmartHandler<string> FireImage
		{
			get
			{
				return fireImage;
			}
		}
		
		public ISmartHandler<string> CreateImage
		{
			get
			{
				return createImage;
			}
		}
		
		public ISmartHandler<string> Debayer3CreateImage
		{
			get
			{
				return debayer3CreateImage;
			}
		}
		
		public ISmartHandler<string> Debayer3CreateImage1
		{
			get
			{
				return debayer3CreateImage1;
			}
		}
		
		public ISmartHandler<string> Debayer3CreateImage2
		{
			get
			{
				return debayer3CreateImage2;
			}
		}
		
		public ISmartHandler<string> WaitForStartExposure
		{
			get
			{
				return waitForStartExposure;
			}
		}
		
		public ISmartHandler<string> SetPixelStretcher
		{
			get
			{
				return setPixelStretcher;
			}
		}
		
		public ISmartHandler<string> SetColourBalance
		{
			get
			{
				return setColourBalance;
			}
		}
		
		public ISmartHandler<string> StatsCalcPixelValue
		{
			get
			{
				return statsCalcPixelValue;
			}
		}
		
		public ISmartHandler<string> StatsCalcMeanAndSD
		{
			get
			{
				return statsCalcMeanAndSD;
			}
		}
		
		public ISmartHandler<string> PixelHistogramCalculate
		{
			get
			{
				return pixelHistogramCalculate;
			}
		}
		
		public ISmartHandler<string> ImageFilterThreadMain
		{
			get
			{
				return imageFilterThreadMain;
			}
		}
		
		public ISmartHandler<string> ImageFilterThreadMainGetFilterInfo
		{
			get
			{
				return imageFilterThreadMainGetFilterInfo;
			}
		}
		
		public ISmartHandler<string> ImageFilterThreadMainPerform
		{
			get
			{
				return imageFilterThreadMainPerform;
			}
		}
		
		public ISmartHandler<string> ImageFilterThreadMainFinish
		{
			get
			{
				return imageFilterThreadMainFinish;
			}
		}
		
		public ISmartHandler<string> PostImageFilter
		{
			get
			{
				return postImageFilter;
			}
		}
		
		public ISmartHandler<string> PostImageFilterUpdatePre
		{
			get
			{
				return postImageFilterUpdatePre;
			}
		}
		
		public ISmartHandler<string> PostImageFilterUpdatePost
		{
			get
			{
				return postImageFilterUpdatePost;
			}
		}
		
		public ISmartHandler<string> BitmapManager
		{
			get
			{
				return bitmapManager;
			}
		}
		
		public ISmartHandler<string> ImageHistogramViewerRedraw
		{
			get
			{
				return imageHistogramViewerRedraw;
			}
		}
		
		public ISmartHandler<string> ImageHistogramViewerRedrawGradientLine
		{
			get
			{
				return imageHistogramViewerRedrawGradientLine;
			}
		}
		
		public ISmartHandler<string> ImageHistogramViewerRedrawDrawTicks
		{
			get
			{
				return imageHistogramViewerRedrawDrawTicks;
			}
		}
		
		public ISmartHandler<string> ImageHistogramViewerRedrawDrawImage
		{
			get
			{
				return imageHistogramViewerRedrawDrawImage;
			}
		}
		
		public ISmartHandler<string> ImageHistogramViewerRedrawDrawImageCalcHisto
		{
			get
			{
				return imageHistogramViewerRedrawDrawImageCalcHisto;
			}
		}
		
		public ISmartHandler<string> ImageHistogramViewerRedrawDrawImageSetHisto
		{
			get
			{
				return imageHistogramViewerRedrawDrawImageSetHisto;
			}
		}
		
		#endregion
	}
}
