/*
 * Restricts a range control to the entries of a list, which should be in ascending order. The
 * range runs from the first entry to the last, and an index tracks the current entry. Stepping
 * moves the index, and any value that is set is matched back to the nearest entry.
 */
using System;
using System.Linq;

namespace Ixsalin.Core
{
    /// <summary>
    /// A Control that will Go forwards and backwards depending on a specific set of values
    /// the Minimum and Maximum is set to the first and last value in that list nothing less
    /// can be set less or more using BaseRangeValueControl
    /// </summary>
    public class RangeValueControlSetValues : BaseRangeValueControl, IRangeValueControl
    {
        /// <summary>
        /// The base constructor sets a value before values is assigned, so InternalUpdateValue sees
        /// null then. A null or empty list keeps the range at 0..0 and index 0. Otherwise the
        /// starting value is snapped to its nearest entry.
        /// </summary>
        public RangeValueControlSetValues(IArray<double> values, double value,
            IRangeValueSetter valueSetter = null, ISmartHandler<double> valueChanged = null)
            : base(GetFirst(values), GetLast(values), value, valueSetter, valueChanged)
        {
            this.values = values;
            this.index = 0;

            if (values == null)
            {
                return;
            }
            if (values.Count == 0)
            {
                return;
            }

            SetIndex(value);
            SetValue(values[index]);
        }

        /// <summary>
        /// Shrinks the index if the new list is shorter. SetMinMax then puts the current value back
        /// inside the new range and pushes it on, and that updates the index. The list must not be
        /// empty, because values[0] is read.
        /// </summary>
        public void SetValues(IArray<double> values)
        {
            this.values = values;
            if (index >= values.Count)
            {
                SetIndex(values.Count -1);
            }
            SetMinMax(values[0], values.Last);
            FireUpdated();
        }

        /// <summary>
        /// Runs on every value change, so the index follows values set from outside. It returns
        /// while the base constructor runs, before the list is assigned.
        /// </summary>
        protected override void InternalUpdateValue(double value)
        {
            if (values == null)
            {
                return;
            }
            // just from outside
            SetIndex(value);
        }

        /// <summary>
        /// Scans from the start and stops when the distance stops shrinking, which suits an
        /// ascending list. For example, with 1, 2, 4, 8 and value 3, the distances are 2 then 1,
        /// then 1 again, which ends the scan at index 1. A tie keeps the earlier entry.
        /// </summary>
        private void SetIndex(double value)
        {
            var difference = Double.MaxValue;
            var cnt = values.Count;
            for (var i = 0; i < cnt; i++)
            {
                var diff = Math.Abs(value - values[i]);
                if (!(diff < difference))
                {
                    break;
                }
                index = i;
                difference = diff;
            }
        }

        private static double GetFirst(IArray<double> values)
        {
            if (values == null)
            {
                return 0;
            }
            if (values.Count < 1)
            {
                return 0;
            }
            return values[0];
        }

        private static double GetLast(IArray<double> values)
        {
            if (values == null)
            {
                return 0;
            }
            if (values.Count < 1)
            {
                return 0;
            }
            return values.Last;
        }

        /// <summary>
        /// The index is clamped to the last entry, and SetValue then re-derives the index from the
        /// chosen value.
        /// </summary>
        public void GoForward()
        {
            if (++index >= values.Count)
            {
                index = values.Count - 1;
            }
            SetValue(values[index]);
        }

        public void GoBack()
        {
            if (--index < 0)
            {
                index = 0;
            }
            SetValue(values[index]);
        }

        private int index;

        private IArray<double> values;
    }
}
