/*
 * Holds one shared set of pixel calculators reached through App: stats over double and ushort
 * arrays, a histogram over double arrays, and a pixel-to-byte converter. Each is built once in the
 * private constructor, and arrays of 1000 or more pixels are split into as many ranges as
 * Environment.ProcessorCount reports.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class PixelFunctions: IPixelFunction
	{
		private PixelFunctions()
		{
			// On an 8-processor machine, an array of 1000 pixels or more is cut into 8 ranges per
			// call.
			int nCalc = Environment.ProcessorCount;
			statsPerformer = new PixelCalculationPerformer<IStats>(
				"StatsPerformer",
				StandardPixelFunctions.CalculatePixelStats,
				Stats.CombineStats,
				CalculationProcessorThreadedFactory.App,
				nCalc,
				IxsalinImagePerformanceSections.CoreStats);
			// The same method name as the double stats performer resolves to the ushort overload
			// through the delegate type, and both performers share the CoreStats timing section.
			statsPerformer16 = new PixelCalculationPerformer16<IStats>(
				"StatsPerformer16",
				StandardPixelFunctions.CalculatePixelStats,
				Stats.CombineStats,
				CalculationProcessorThreadedFactory.App,
				nCalc,
				IxsalinImagePerformanceSections.CoreStats);
			histogramPerformer = new PixelCalculationPerformer<IHistogram>(
					"HistoPerformer",
					StandardPixelFunctions.CalculatePixelHistogram,
					Histogram.CombineHistograms,
					CalculationProcessorThreadedFactory.App,
					nCalc,
					IxsalinImagePerformanceSections.CorePixelHistogram);

			pixelToByteConverter = new PixelToByteConverter(CalculationProcessorThreaded.Standard, nCalc);
		}

		public IPixelCalculationPerformer<IStats> CalcStats
		{
			get
			{
				return statsPerformer;
			}
		}
		public IPixelCalculationPerformer16<IStats> CalcStats16
		{
			get
			{
				return statsPerformer16;
			}
		}
		public IPixelCalculationPerformer<IHistogram> CalcHistogram
		{
			get
			{
				return histogramPerformer;
			}
		}
		public IPixelToByteConverter PixelToByte
		{
			get
			{
				return pixelToByteConverter;
			}
		}
		public static IPixelFunction App
		{
			get
			{
				return app;
			}
		}

		private IPixelCalculationPerformer<IStats>    statsPerformer;
		private IPixelCalculationPerformer16<IStats>  statsPerformer16;
		private IPixelCalculationPerformer<IHistogram> histogramPerformer;
		private IPixelToByteConverter pixelToByteConverter;

		private static PixelFunctions app = new PixelFunctions();
	}
}
