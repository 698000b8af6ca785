/*
 * Defines two data holders. MatchStatistics is a read-only summary of a pixel sample (count,
 * minimum, maximum, average and variance) exposed through IPixelStats. AsyncWorker keeps two
 * lists, one of ManualResetEvent handles and one of WorkItem records. Each WorkItem pairs an
 * IRunnable with the event it was created with, and carries an error slot that starts out null.
 */
using System;
using System.Threading;

namespace App.Imaging
{
	public partial class MatchStatistics : IPixelStats
	{
		int count;
		double minimum;
		double maximum;
		double average;
		double total;
		double variance;

		public MatchStatistics()
		{
			Reset();
		}

		MatchStatistics(int count, double minimum, double maximum, double average, double variance)
		{
			this.count = count;
			this.minimum = minimum;
			this.maximum = maximum;
			this.variance = variance;
			this.average = average;
		}

		public override string ToString()
		{
			// Count, average, standard deviation, minimum and maximum are passed in that order to
			// a format string taken from EncodedResources.
			return string.Format(EncodedResources.sp(6259), new object[]
			{
				count,
				average,
				StandardDeviation,
				minimum,
				maximum
			});
		}

		/// <summary>
		/// This shared instance is built once through the public constructor, and Empty2 hands back
		/// this same object on every call.
		/// </summary>
		static MatchStatistics empty = new MatchStatistics();
		public static IPixelStats Empty2
		{
			get
			{
				return MatchStatistics.empty;
			}
		}

		public int Count3
		{
			get
			{
				return this.count;
			}
		}

		public double Minimum
		{
			get
			{
				return this.minimum;
			}
		}

		public double Maximum
		{
			get
			{
				return this.maximum;
			}
		}

		public double Average
		{
			get
			{
				return this.average;
			}
		}

		public double Variance
		{
			get
			{
				return this.variance;
			}
		}

		public double StandardDeviation
		{
			get
			{
				// The standard deviation is derived from the stored variance, so the two can never
				// disagree. A variance of 4 gives 2.
				return System.Math.Sqrt(this.variance);
			}
		}

		public double Range
		{
			get
			{
				// Computed on each read. For minimum 10 and maximum 250 this returns 240.
				return this.maximum - this.minimum;
			}
		}
	}

	public class AsyncWorker
	{
		ExtendedList<ManualResetEvent> events;
		ExtendedList<WorkItem> items;

		public AsyncWorker()
		{
			events = new ExtendedList<ManualResetEvent>();
			items = new ExtendedList<WorkItem>();
		}

		class WorkItem
		{
			IRunnable task;
			ManualResetEvent doneEvent;
			System.Exception error;

			public WorkItem(IRunnable task, ManualResetEvent doneEvent)
			{
				this.task = task;
				this.doneEvent = doneEvent;
				error = null;
			}

			public bool HasError
			{
				get
				{
					// True as soon as error holds any exception. The constructor sets error to
					// null, so a new item reports false.
					return !(error == null);
				}
			}

			public System.Exception Error
			{
				get
				{
					return error;
				}
			}
		}
	}
}
