/*
 * Exposes a histogram viewer's display mode and colour state with change events, plus read-only
 * options and offset and stretch range controls.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public interface IImageHistogramViewerControl
	{
		ImageHistogramViewerMode Mode { get; set; }
		event EventHandler ModeChanged;

		bool HasColourImage { get; }
		event EventHandler HasColourImageUpdated;

		bool IgnoreZero { get; }
		bool UseHistogramMargin { get; }
		IRangeValueControl Offset { get; }
		IRangeValueControl Stretch { get; }
	}
}
