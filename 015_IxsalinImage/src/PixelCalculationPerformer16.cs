/*
 * Does the same work as the double performer but for ushort pixel arrays. It splits the array into
 * ranges and pairs each with the calc delegate. It runs them on a processor the factory creates
 * for this call and reduces the partial results with combine, all timed through Performance.App
 * under the given section.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class PixelCalculationPerformer16<T>: IPixelCalculationPerformer16<T>
	{
		public PixelCalculationPerformer16(string name, PixelCalcFunc16<T> calc, PixelCombineFunc<T> combine, ICalculationProcessorFactory processorFactory, int nCalc, Enum performanceSection)
		{
			this.name           = name;
			this.calc           = calc;
			this.combine        = combine;
			this.processorFactory= processorFactory;
			this.nCalc          = nCalc;
			this.performanceSection = performanceSection;
		}

		public T Perform(ushort[] pixels)
		{
			return Performance.App.TimeFunction(performanceSection,
				()=>
				{
					PerformerInstance instance = new PerformerInstance(processorFactory.Create(), combine);

					int n = pixels.Length;
					// Below 1000 pixels, a single range from 0 to n is used, and the end index is
					// exclusive.
					if (n < 1000)
					{
						instance.Add(new FunctionInfo(pixels, 0, n, calc));
					}
					else
					{
						// The chunk size is 1 + n / nCalc, so nCalc chunks reach past n, and the
						// final end is clamped. For n 2000 and nCalc 3, the size is 667 and the
						// ranges are [0,667), [667,1334) and [1334,2000). A zero nCalc would throw
						// on the division.
						int nCalcP = 1 + n / nCalc;
						for (int i = 0; i < nCalc; ++i)
						{
							int start = i * nCalcP;
							int end = (i + 1) * nCalcP;
							if (end >= n)
							{
								end = n;
							}
							instance.Add(new FunctionInfo(pixels, start, end, calc));
						}
					}
					return instance.Run();
				}
			);
		}

		public class FunctionInfo: ICalculation
		{
			public FunctionInfo(ushort[] pixels, int start, int end, PixelCalcFunc16<T> calc)
			{
				Pixels = pixels;
				Start = start;
				End = end;
				HasResult = false;
				this.calc = calc;
			}

			public void Calculate()
			{
				Result = calc(Pixels, Start, End);
			}

			public int Start { get; private set; }
			public int End { get; private set; }
			public ushort[] Pixels { get; private set; }
			public bool HasResult { get; private set; }
			public T Result { get; private set; }

			private PixelCalcFunc16<T> calc;
		}

		public class PerformerInstance
		{
			public PerformerInstance(ICalculationProcessor processor, PixelCombineFunc<T> combine)
			{
				this.processor = processor;
				this.combine = combine;

				calculations = new SimpleArray<FunctionInfo>();
				iCalculations = new PublicArray<ICalculation, FunctionInfo>(calculations);
			}

			public void Reset()
			{
				calculations.Clear();
			}

			public void Add(FunctionInfo info)
			{
				calculations.Add(info);
			}
			/// <summary>
			/// Process must return before the loop, because each FunctionInfo's Result is read
			/// straight afterwards, in insertion order, and handed to combine.
			/// </summary>
			public T Run()
			{
				processor.Process(iCalculations);
				SimpleArray<T> results = new SimpleArray<T>();
				foreach (FunctionInfo info in calculations)
				{
					results.Add(info.Result);
				}
				return combine(results);
			}

			private ICalculationProcessor  processor;
			private PixelCombineFunc<T>    combine;
			private SimpleArray<FunctionInfo> calculations;
			private PublicArray<ICalculation, FunctionInfo> iCalculations;
		}

		private string name;
		private PixelCalcFunc16<T>   calc;
		private PixelCombineFunc<T> combine;
		private ICalculationProcessorFactory processorFactory;
		private Enum performanceSection;
		private int nCalc;
	}
}
