/*
 * Provides a fixed-length array of doubles used as histogram data, and a holder for three shared
 * WPF value converters. DoubleVector either allocates a zeroed array or adopts the caller's array.
 * Converters hands out one static instance of each converter.
 */
using System.Windows.Controls;

namespace App.Imaging
{
	public class DoubleVector
		: IHistogramData
	{
		private int length;
		private double[] values;

		public DoubleVector(int length)
		{
			this.length = length;
			values = new double[length];
		}

		public DoubleVector(params double[] values)
		{
			length = values.Length;
			// The caller's array is kept, not copied, so later writes through either reference are
			// seen by both.
			this.values = values;
		}

		/// <summary>
		/// Indexes straight into the array, so an index outside 0 to Length minus 1 throws from the
		/// array access.
		/// </summary>
		public double this[int index]
		{
			get
			{
				return values[index];
			}
			set
			{
				values[index] = value;
			}
		}

		public int Length
		{
			get
			{
				return length;
			}
		}
	}

	public class Converters
	{
		public Converters() {
		}
		
		private static VisibilityConverter visibility = new VisibilityConverter();

		private static InverseVisibilityConverter inverseVisibility = new InverseVisibilityConverter();

		private static ParameterMatchConverter equality = new ParameterMatchConverter();
		
		public static System.Windows.Data.IValueConverter Visibility {
			get {
				return visibility;
			}
		}
		
		public static System.Windows.Data.IValueConverter InverseVisibility {
			get {
				return inverseVisibility;
			}
		}
		
		public static System.Windows.Data.IValueConverter Equality {
			get {
				return equality;
			}
		}
	}
}
