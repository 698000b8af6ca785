using System;

namespace Ixsalin.Core
{
	/// <summary>
	/// A value kept between Min and Max, stepped by GoForward and GoBack.
	/// </summary>
	public interface ISmartRangeBase<T>
	{
		ISetableSmartHandler<T> Value { get; }
		T Prev { get; }
		ISmartHandler<T> Min { get; }
		ISmartHandler<T> Max { get; }
		ISmartAction GoForward { get; }
		ISmartAction GoBack { get; }
	}

	public interface ISmartRangeInt : ISmartRangeBase<int>
	{
	}

	public interface ISmartRangeUInt : ISmartRangeBase<uint>
	{
	}

	public interface ISmartRangeDouble : ISmartRangeBase<double>
	{
	}

	public interface ISmartRangeFloat : ISmartRangeBase<float>
	{
	}

	public interface ISmartRangeTimeSpan : ISmartRangeBase<TimeSpan>
	{
	}

	public interface ISmartRange<T> : ISetableSmartHandler<T>
	{
		ISmartHandler<T> Min { get; }
		ISmartHandler<T> Max { get; }
	}

	public interface ISmartRange : ISmartRange<int>
	{
	}

	public interface IValueMaths<T>
	{
		T Add(T one, T two);
		T Subtract(T value, T toSubtract);
		T Bound(T value, T min, T max);
		bool AreEqual(T value, T toCompare);
		bool IsLessThan(T value, T toCompare);
		bool IsMoreThan(T value, T toCompare);
	}

	public interface IValueMathsTimeSpan : IValueMaths<TimeSpan>
	{
	}

	/// <summary>
	/// The value maths of each range type.
	/// </summary>
	public static class ValueMaths
	{
		public static readonly IValueMaths<int> Int = new Comparable<int>((a, b) => a + b, (a, b) => a - b);
		public static readonly IValueMaths<uint> UInt = new Comparable<uint>((a, b) => a + b, (a, b) => a > b ? a - b : 0);
		public static readonly IValueMaths<double> Double = new Comparable<double>((a, b) => a + b, (a, b) => a - b);
		public static readonly IValueMaths<float> Float = new Comparable<float>((a, b) => a + b, (a, b) => a - b);
		public static readonly IValueMaths<TimeSpan> TimeSpan = new ValueMathsTimeSpan();

		private class Comparable<T> : IValueMaths<T> where T : IComparable<T>
		{
			private readonly Func<T, T, T> add;
			private readonly Func<T, T, T> subtract;

			public Comparable(Func<T, T, T> add, Func<T, T, T> subtract)
			{
				this.add = add;
				this.subtract = subtract;
			}

			public T Add(T one, T two) { return add(one, two); }

			public T Subtract(T value, T toSubtract) { return subtract(value, toSubtract); }

			public T Bound(T value, T min, T max)
			{
				if (max.CompareTo(min) < 0) return min;
				if (value.CompareTo(min) < 0) return min;
				if (value.CompareTo(max) > 0) return max;
				return value;
			}

			public bool AreEqual(T value, T toCompare) { return value.CompareTo(toCompare) == 0; }

			public bool IsLessThan(T value, T toCompare) { return value.CompareTo(toCompare) < 0; }

			public bool IsMoreThan(T value, T toCompare) { return value.CompareTo(toCompare) > 0; }
		}
	}

	public interface IRangeDetails
	{
		double Value { get; set; }
	}

	public interface IPropertySettable
	{
		void SetFrom(object toSet);
	}

	public interface IRangeValueControl : IRangeDetails, IPropertySettable, ISimpleUpdatable
	{
		bool CanGoForward { get; }
		bool CanGoBack { get; }
		void GoForward();
		void GoBack();
	}

	/// <summary>
	/// A double value with its bounds and step, each change reported through its event.
	/// </summary>
	public interface IRange
	{
		double Min { get; set; }
		double Max { get; set; }
		double Value { get; set; }
		double Increment { get; set; }
		event EventHandler ValueChanged;
		event EventHandler MinChanged;
		event EventHandler MaxChanged;
		event EventHandler IncrementChanged;
	}

	public enum InEquality
	{
		LessThan,
		Equal,
		MoreThan,
		Less = LessThan,
		Smaller = LessThan,
		EqualTo = Equal,
		In = Equal,
		More = MoreThan,
		Greater = MoreThan,
		Larger = MoreThan
	}
}
