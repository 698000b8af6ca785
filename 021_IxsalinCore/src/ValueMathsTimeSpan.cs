/*
 * Supplies add, subtract, clamp and comparison operations on TimeSpan values through
 * IValueMathsTimeSpan, each resting directly on TimeSpan's own operators.
 */
using System;

namespace Ixsalin.Core
{
  public class ValueMathsTimeSpan : IValueMathsTimeSpan
  {
    #region IValueMaths implementation

    public TimeSpan Add(TimeSpan one, TimeSpan two)
    {
      return one + two;
    }

    public TimeSpan Subtract(TimeSpan value, TimeSpan toSubtract)
    {
      return value - toSubtract;
    }

    /// <summary>
    /// Bounds are inclusive, so a value equal to min or max comes back unchanged; when the range is
    /// inverted min wins, e.g. value 5s, min 10s, max 2s returns 10s.
    /// </summary>
    public TimeSpan Bound(TimeSpan value, TimeSpan min, TimeSpan max)
    {
      if (max < min)
      {
        return min;  // cannot bound
      }

      if (value < min)
      {
        return min;
      }
      else if (value > max)
      {
        return max;
      }

      return value;
    }

    public bool AreEqual(TimeSpan value, TimeSpan toCompare)
    {
      return value == toCompare;
    }

    public bool IsLessThan(TimeSpan value, TimeSpan toCompare)
    {
      return value < toCompare;
    }

    public bool IsMoreThan(TimeSpan value, TimeSpan toCompare)
    {
      return value > toCompare;
    }

    #endregion
  }
}
