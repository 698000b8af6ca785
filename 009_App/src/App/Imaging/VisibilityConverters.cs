/*
 * Provides three one-way WPF converters. Without a parameter, VisibilityConverter maps true to
 * Visible and false to Collapsed, InverseVisibilityConverter does the opposite, and
 * ParameterMatchConverter passes the bool through. With a parameter, each converter compares it to
 * the value with Equals instead. ConvertBack throws NotSupportedException in all three.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace App.Imaging
{
	public class VisibilityConverter
		: IValueConverter
	{
		public VisibilityConverter()
		{
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (parameter == null) {
				// Unboxing throws when value is null or not a bool, so this branch requires a bool
				// binding.
				var flag = (bool)value;
				if (flag) {
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
			// Equals runs on the parameter's own type. A string parameter "2" never equals a boxed
			// int 2, so both sides must share a type for a match.
			if (parameter.Equals(value)) {
				return Visibility.Visible;
			}
			return Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}
	}

	public class InverseVisibilityConverter
		: IValueConverter
	{
		public InverseVisibilityConverter()
		{
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (parameter == null) {
				var flag = (bool)value;
				if (flag) {
					return Visibility.Collapsed;
				}
				return Visibility.Visible;
			}
			// This is the same comparison as VisibilityConverter with the results swapped, so a
			// match collapses the element.
			if (parameter.Equals(value)) {
				return Visibility.Collapsed;
			}
			return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}
	}

	public class ParameterMatchConverter
		: IValueConverter
	{
		public ParameterMatchConverter()
		{
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (parameter == null) {
				// Returns the boxed bool unchanged. A null or non-bool value throws here.
				return (bool)value;
			}
			// Returns true only when the parameter equals the value, using the parameter's Equals.
			return parameter.Equals(value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotSupportedException();
		}
	}
}
