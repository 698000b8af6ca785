/*
 * Histogram view settings: a pre-filtered image input, the stretcher and colour balance it uses,
 * the histogram control, X and Y axis types, X range limits, mouse button mode, tick type, and a
 * reset-to-defaults action.
 */
using Ixsalin.Core;
using Ixsalin.Image.Control;

namespace Ixsalin.Image
{
	public interface IImageHistogram
	{
		ISmartFireAndForget<IPreFilteredImage> Image { get; }

		IPixelStretcher PixelStretcher { get; }
		IColourBalance ColourBalance { get; }

		IImageHistogramViewerControl ImageHistogramControl { get; }
		ISetableSmartHandler<HistogramAxisType> XAxisType { get; }
		ISetableSmartHandler<HistogramAxisType> YAxisType { get; }

		ISetableSmartHandler<double> XMin { get; }
		ISetableSmartHandler<double> XMax { get; }

		ISetableSmartHandler<ImageHistogramMouseButtonMode> MouseMode { get; }
		ISetableSmartHandler<ImageHistogramNormalTickType> NormalTickType { get; }

		ISmartAction ResetToDefaults { get; }
	}
}
