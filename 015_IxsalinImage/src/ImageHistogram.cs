/*
 * Gathers what a histogram view needs from one IImageFilter: the pre-filter image stream, the
 * stretcher and colour balance from its filters, and a viewer control built over the same filter.
 * Both axes start on a log scale. The X range starts at the stretcher's default black and white
 * levels, and ResetToDefaults calls the stretcher's own reset.
 */
using Ixsalin.Core;
using Ixsalin.Image.Control;

namespace Ixsalin.Image
{
	public class ImageHistogram : IImageHistogram
	{
		public ImageHistogram(IImageFilter imageFilter)
		{
			Image = imageFilter.PreFilterImage;
			PixelStretcher = imageFilter.Filters.PixelStretcher;
			ColourBalance = imageFilter.Filters.ColourBalance;
			ImageHistogramControl = new ImageHistogramViewerControl(imageFilter);
			XAxisType = new SmartHandler<HistogramAxisType>(HistogramAxisType.Log);
			YAxisType = new SmartHandler<HistogramAxisType>(HistogramAxisType.Log);
			// XMin and XMax are separate handlers seeded from the stretcher's static defaults
			// rather than bound to its live levels.
			XMin = new SmartHandler<double>(Ixsalin.Image.PixelStretcher.BlackLevelDefault);
			XMax = new SmartHandler<double>(Ixsalin.Image.PixelStretcher.WhiteLevelDefault);
			MouseMode = new SmartHandler<ImageHistogramMouseButtonMode>(ImageHistogramMouseButtonMode.Default);
			ResetToDefaults = new SmartAction(imageFilter.Filters.PixelStretcher.ResetToDefaults);
			NormalTickType = new SmartHandler<ImageHistogramNormalTickType>(ImageHistogramNormalTickType.Default);
		}

		public ISmartFireAndForget<IPreFilteredImage> Image { get; private set; }
		public IPixelStretcher PixelStretcher { get; private set; }
		public IColourBalance ColourBalance { get; private set; }
		public IImageHistogramViewerControl ImageHistogramControl { get; private set; }
		public ISetableSmartHandler<HistogramAxisType> XAxisType { get; private set; }
		public ISetableSmartHandler<HistogramAxisType> YAxisType { get; private set; }
		public ISetableSmartHandler<double> XMin { get; private set; }
		public ISetableSmartHandler<double> XMax { get; private set; }
		public ISetableSmartHandler<ImageHistogramMouseButtonMode> MouseMode { get; private set; }
		public ISmartAction ResetToDefaults { get; private set; }
		public ISetableSmartHandler<ImageHistogramNormalTickType> NormalTickType { get; private set; }
	}
}
