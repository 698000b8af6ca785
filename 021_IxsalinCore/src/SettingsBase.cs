/*
 * Base for settings objects. Its update helpers assign a field only when the new value differs,
 * then run an optional callback and FireUpdated, and return whether anything changed. It also has
 * builders for range controls bound to a settable double handler.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SettingsBase<IDetails> : PropertySettableBase<IDetails>, ISettings
    {
        protected bool UpdateStruct<T>(ref T currentValue, T newValue, SimpleHandler handler) where T : struct, IConvertible
        {
            // Equal values return false without running the callback or raising Updated.
            if (currentValue.Equals(newValue)) return false;

            currentValue = newValue;
            if (handler != null) handler();
            FireUpdated();
            return true;
        }
        protected bool UpdateStruct<T>(ref T currentValue, T newValue, Action action) where T : struct, IConvertible
        {
            if (currentValue.Equals(newValue)) return false;

            currentValue = newValue;
            if (action != null) action();
            FireUpdated();
            return true;
        }
        protected bool UpdateString(ref string currentValue, string newValue, Action action = null)
        {
            // String == compares content, so two null values, or two strings with the same text,
            // count as unchanged.
            if (currentValue == newValue) return false;

            currentValue = newValue;
            if (action != null) action();
            FireUpdated();
            return true;
        }
        protected IRangeValueControl CreateLinearRange(ISetableSmartHandler<double> value, double min, double max, double increment)
        {
            // The range runs from min to max in steps of increment and starts at the handler's
            // current value; moves are written back through the setter to the same handler.
            return new RangeValueControlLinearMinMax(min, max, increment, value.Value, new RangeValueSetterSmartDouble(value), value);
        }
        protected IRangeValueControl CreatePowerRange(ISetableSmartHandler<double> value, int startPower, int endPower, double powerValue, double startValue)
        {
            // The allowed values are the list from Series.GeneratePowerSeries. The starting
            // position is startValue, not the handler's current value.
            return new RangeValueControlSetValues(Series.GeneratePowerSeries(startPower, endPower, powerValue), startValue, new RangeValueSetterSmartDouble(value), value);
        }
    }
}
