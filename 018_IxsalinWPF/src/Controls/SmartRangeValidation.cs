/*
 * Checks typed text for a range control: the text must read as the range's value type and lie
 * between the range's current Min and Max; the time span control takes seconds.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Ixsalin.Core;

namespace Ixsalin.WPF.Controls
{
    public class SmartRangeValidation<T> : ValidationRule where T : IComparable<T>
    {
        private readonly ISmartRangeBase<T> range;
        private readonly TryParseHandler<T> tryParse;

        protected SmartRangeValidation(ISmartRangeBase<T> range, TryParseHandler<T> tryParse)
        {
            this.range = range;
            this.tryParse = tryParse;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            T parsed;
            if (!tryParse(Convert.ToString(value, cultureInfo), out parsed))
                return new ValidationResult(false, "Not a valid value");
            if (parsed.CompareTo(range.Min.Value) < 0 || parsed.CompareTo(range.Max.Value) > 0)
                return new ValidationResult(false, string.Format("Must be between {0} and {1}", range.Min.Value, range.Max.Value));
            return ValidationResult.ValidResult;
        }
    }

    public class SmartRangeIntValidation : SmartRangeValidation<int>
    {
        public SmartRangeIntValidation(ISmartRangeInt range) : base(range, int.TryParse) { }
    }

    public class SmartRangeUIntValidation : SmartRangeValidation<uint>
    {
        public SmartRangeUIntValidation(ISmartRangeUInt range) : base(range, uint.TryParse) { }
    }

    public class SmartRangeDoubleValidation : SmartRangeValidation<double>
    {
        public SmartRangeDoubleValidation(ISmartRangeDouble range) : base(range, double.TryParse) { }
    }

    public class SmartRangeTimeSpanValidation : SmartRangeValidation<TimeSpan>
    {
        public SmartRangeTimeSpanValidation(ISmartRangeTimeSpan range)
            : base(range, (string text, out TimeSpan value) =>
            {
                double seconds;
                var ok = double.TryParse(text, out seconds);
                value = ok ? TimeSpan.FromSeconds(seconds) : TimeSpan.Zero;
                return ok;
            })
        {
        }
    }
}
