/*
 * Gives a stable ICameraSpecificRange<T> whose HasRange, Min, Max and Value forward to whichever
 * range was last passed to Set. Consumers can bind to this one object while the underlying camera
 * range is swapped. Set(null), also reached through Clear, clears all four holders instead.
 * Updated fires only after all four holders have been redirected, so listeners never see a
 * half-switched range. GetNullableValue turns any range into a nullable value.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public static class ICameraSpecificRangeExtender
    {
        public static T? GetNullableValue<T>(this ICameraSpecificRange<T> range) where T : struct, System.IComparable
        {
            // For example, a ushort range with HasRange true and Value 120 gives 120; with
            // HasRange false the value is ignored and null is returned.
            if (range.HasRange.Value)
                return range.Value;
            return null;
        }
    }

    public class CameraSpecificRangeHolder<T> : BaseSimpleUpdatable, ICameraSpecificRange<T>
            where T : System.IComparable
    {
        private SmartHandlerHolder<bool> hasRange;
        private SmartHandlerHolder<T> min;
        private SmartHandlerHolder<T> max;
        private SmartSettableHandlerHolder<T> value;

        public CameraSpecificRangeHolder()
        {
            hasRange = new SmartHandlerHolder<bool>(false);
            min = new SmartHandlerHolder<T>(default(T));
            max = new SmartHandlerHolder<T>(default(T));
            // Before any Set, the holder reports no range and default(T) for Min, Max and Value.
            value = new SmartSettableHandlerHolder<T>(default(T));
        }

        #region ICameraSpecificRangeHolder Members

        public void Clear()
        {
            Set(null);
        }

        public void Set(ICameraSpecificRange<T> range)
        {
            if (range == null)
            {
                hasRange.Clear();
                min.Clear();
                max.Clear();
                value.Clear();
            }
            else
            {
                hasRange.SetHandler(range.HasRange);
                min.SetHandler(range.Min);
                max.SetHandler(range.Max);
                value.SetHandler(range);
            }
            // Fire!
            base.FireUpdated();
        }

        #endregion

        #region ICameraSpecificRange<T> Members

        public void ClearValue()
        {
            value.ClearValue();
        }

        public ISmartHandler<bool> HasRange
        {
            get { return hasRange; }
        }

        public ISmartHandler<T> Min
        {
            get { return min; }
        }

        public ISmartHandler<T> Max
        {
            get { return max; }
        }

        public T Value
        {
            get
            {
                return value.Value;
            }
            set
            {
                this.value.Value = value;
            }
        }

        #endregion
    }
}
