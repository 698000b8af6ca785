/*
 * A WPF binding converter that turns any non-null value into its ToString text and passes null
 * through as null. Converting back always yields null.
 */
using System;
using System.Windows.Data;

namespace App.Imaging
{
	public class ToStringConverter : IValueConverter
	{
		public ToStringConverter()
		{
		}

		public object Convert(object value, Type targetType, object parameter,
		   System.Globalization.CultureInfo culture)
		{
			if (value == null) {
				return null;
			}
			var str = value.ToString();
			return str;
		}

		public object ConvertBack(object value, Type targetType, object parameter,
		   System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
