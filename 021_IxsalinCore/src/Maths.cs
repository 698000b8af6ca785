using System;

namespace Ixsalin.Core
{
    #region Equation
    /// <summary>
    /// Small numeric helpers: rounding, bounding, comparing and a few geometric formulas.
    /// </summary>
    public static class Equation
    {
        #region Rounding
        /// <summary>
        /// Rounds to the nearest int, halves away from zero (2.5 gives 3, -2.5 gives -3).
        /// Values outside the int range are clamped to it.
        /// </summary>
        public static int ClosestInt(this double value)
        {
            if (double.IsNaN(value))
                return 0;
            double rounded = Math.Round(value, MidpointRounding.AwayFromZero);
            if (rounded >= int.MaxValue)
                return int.MaxValue;
            if (rounded <= int.MinValue)
                return int.MinValue;
            return (int)rounded;
        }

        /// <summary>
        /// Rounds to the nearest ushort, halves up; values below 0 give 0 and values above 65535
        /// give 65535.
        /// </summary>
        public static ushort ClosestUShort(this double value)
        {
            if (double.IsNaN(value) || value <= 0)
                return 0;
            double rounded = Math.Round(value, MidpointRounding.AwayFromZero);
            if (rounded >= ushort.MaxValue)
                return ushort.MaxValue;
            return (ushort)rounded;
        }
        #endregion

        #region Compare
        /// <summary>
        /// LessThan when one &lt; two, MoreThan when one &gt; two, otherwise Equal.
        /// </summary>
        public static InEquality Compare(double one, double two)
        {
            if (one < two)
                return InEquality.LessThan;
            if (one > two)
                return InEquality.MoreThan;
            return InEquality.Equal;
        }

        /// <summary>
        /// Equal when one is within tolerance of two (inclusive), otherwise LessThan or MoreThan.
        /// For example Compare(10.5, 10, 1) is Equal and Compare(12, 10, 1) is MoreThan.
        /// </summary>
        public static InEquality Compare(double one, double two, double tolerance)
        {
            double diff = one - two;
            if (diff < -tolerance)
                return InEquality.LessThan;
            if (diff > tolerance)
                return InEquality.MoreThan;
            return InEquality.Equal;
        }

        /// <summary>
        /// True when one and two differ by no more than tolerance.
        /// </summary>
        public static bool AreEqual(double one, double two, double tolerance)
        {
            return Compare(one, two, tolerance) == InEquality.Equal;
        }
        #endregion

        #region Abs / Min / Max / Mid
        /// <summary>
        /// Makes value positive and returns whether it was negative.
        /// </summary>
        public static bool GetAbs(ref double value)
        {
            if (value < 0)
            {
                value = -value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets value to toCompare when toCompare is lower, so value keeps the lower of the two.
        /// </summary>
        public static void KeepLowest(ref double value, double toCompare)
        {
            if (toCompare < value)
                value = toCompare;
        }

        public static double Max(double one, double two)
        {
            return one > two ? one : two;
        }

        public static double Min(double one, double two)
        {
            return one < two ? one : two;
        }

        /// <summary>
        /// The point halfway between one and two.
        /// </summary>
        public static double Mid(double one, double two)
        {
            return 0.5 * (one + two);
        }
        #endregion

        #region Bounds
        /// <summary>
        /// The larger of the two values, so the result never drops below either bound;
        /// BoundLow(0.5, 1) and BoundLow(1, 0.5) both give 1.
        /// </summary>
        public static double BoundLow(double value, double low)
        {
            return value < low ? low : value;
        }

        /// <summary>
        /// The smaller of the two values, so the result never rises above either bound;
        /// BoundHigh(-6, -3.3) gives -6 and BoundHigh(-6, -8.8) gives -8.8.
        /// </summary>
        public static double BoundHigh(double value, double high)
        {
            return value > high ? high : value;
        }

        /// <summary>
        /// Clamps value into [low, high].
        /// </summary>
        public static double Bound(double value, double low, double high)
        {
            if (value < low)
                return low;
            if (value > high)
                return high;
            return value;
        }

        /// <summary>
        /// Rounds value to the closest int, then clamps it into [low, high].
        /// </summary>
        public static int BoundClosestInt(double value, int low, int high)
        {
            int i = ClosestInt(value);
            if (i < low)
                return low;
            if (i > high)
                return high;
            return i;
        }

        /// <summary>
        /// True when low &lt;= value &lt;= high.
        /// </summary>
        public static bool IsWithinBounds(double value, double low, double high)
        {
            return value >= low && value <= high;
        }
        #endregion

        #region Pythag
        /// <summary>
        /// The length of the hypotenuse, sqrt(a² + b²).
        /// </summary>
        public static double Pythag(double a, double b)
        {
            return Math.Sqrt(a * a + b * b);
        }

        /// <summary>
        /// The length of the 3D vector (a, b, c).
        /// </summary>
        public static double Pythag(double a, double b, double c)
        {
            return Math.Sqrt(a * a + b * b + c * c);
        }

        /// <summary>
        /// The other side of a right-angled triangle with the given hypotenuse and side,
        /// sqrt(hypotenuse² - side²); 0 when the side is longer than the hypotenuse.
        /// </summary>
        public static double InvPythag(double hypotenuse, double side)
        {
            double d = hypotenuse * hypotenuse - side * side;
            return d <= 0 ? 0 : Math.Sqrt(d);
        }
        #endregion

        #region Average
        /// <summary>
        /// The mean of all the values; 0 for an empty array.
        /// </summary>
        public static double Average(ushort[] values)
        {
            return Average(values, values.Length);
        }

        /// <summary>
        /// The mean of the first n values; 0 when n is 0 or less.
        /// </summary>
        public static double Average(ushort[] values, int n)
        {
            if (n <= 0)
                return 0;
            if (n > values.Length)
                n = values.Length;
            double sum = 0;
            for (int i = 0; i < n; i++)
                sum += values[i];
            return sum / n;
        }
        #endregion

        #region Power Curve
        /// <summary>
        /// The power b for the curve out = (x / range)^b that sends x = grayOffset to half of the
        /// output range, b = ln(0.5) / ln(grayOffset / range). A gray offset at the middle of the
        /// range gives 1 (a straight line); one nearer the start gives b &lt; 1. The ratio is kept
        /// inside (0, 1) so the power stays finite.
        /// </summary>
        public static double CalculatePowerValue(double grayOffset, double range)
        {
            if (range <= 0)
                return 1;
            const double tiny = 1e-6;
            double ratio = Bound(grayOffset / range, tiny, 1 - tiny);
            return Math.Log(0.5) / Math.Log(ratio);
        }

        /// <summary>
        /// The inverse of the power curve: the distance along range whose output is the given
        /// fraction of the full output, range * fraction^(1 / power). With the power from
        /// <see cref="CalculatePowerValue"/>, the fraction 0.5 gives back the gray offset.
        /// </summary>
        public static double GetFractionOfPowerCurve(double power, double range, double fraction)
        {
            if (power == 0)
                return 0;
            if (fraction <= 0)
                return 0;
            return range * Math.Pow(fraction, 1.0 / power);
        }
        #endregion
    }
    #endregion

    #region Angle
    /// <summary>
    /// An angle held in radians.
    /// </summary>
    public struct Angle
    {
        public const double DegreesToRadians = Math.PI / 180.0;
        public const double RadiansToDegrees = 180.0 / Math.PI;

        private readonly double radians;

        public Angle(double radians)
        {
            this.radians = radians;
        }

        public static Angle Zero
        {
            get { return new Angle(0.0); }
        }

        public static Angle FromRadians(double radians)
        {
            return new Angle(radians);
        }

        public double Radians
        {
            get { return radians; }
        }

        public double Degrees
        {
            get { return radians * RadiansToDegrees; }
        }

        public double Sin
        {
            get { return Math.Sin(radians); }
        }

        public double Cos
        {
            get { return Math.Cos(radians); }
        }

        public override string ToString()
        {
            return string.Format("{0:f2}°", Degrees);
        }
    }
    #endregion

    #region Matrix
    /// <summary>
    /// A dense matrix of doubles, NmrRow rows by NmrColumn columns, indexed [row, column].
    /// Products always return new objects.
    /// </summary>
    public class Matrix
    {
        #region Members
        private readonly int nmrRow;
        private readonly int nmrColumn;
        private readonly double[,] values;
        #endregion

        public Matrix(int nmrRow, int nmrColumn)
        {
            if (nmrRow < 0 || nmrColumn < 0)
                throw new ArgumentException("Matrix dimensions must not be negative");
            this.nmrRow = nmrRow;
            this.nmrColumn = nmrColumn;
            this.values = new double[nmrRow, nmrColumn];
        }

        public int NmrRow
        {
            get { return nmrRow; }
        }

        public int NmrColumn
        {
            get { return nmrColumn; }
        }

        public double this[int row, int column]
        {
            get { return values[row, column]; }
            set { values[row, column] = value; }
        }

        /// <summary>
        /// A new NmrColumn x NmrRow matrix with result[j, i] = this[i, j].
        /// </summary>
        public Matrix Transpose()
        {
            var result = new Matrix(nmrColumn, nmrRow);
            for (int i = 0; i < nmrRow; i++)
                for (int j = 0; j < nmrColumn; j++)
                    result.values[j, i] = values[i, j];
            return result;
        }

        /// <summary>
        /// The inverse by Gauss-Jordan elimination with partial pivoting. The matrix must be square;
        /// a singular matrix throws an InvalidOperationException.
        /// </summary>
        public Matrix Inverse()
        {
            if (nmrRow != nmrColumn)
                throw new ArgumentException("Cannot invert matrix. Matrix is not square");

            int n = nmrRow;
            var a = (double[,])values.Clone();
            var result = new Matrix(n, n);
            var inv = result.values;
            for (int i = 0; i < n; i++)
                inv[i, i] = 1.0;

            for (int col = 0; col < n; col++)
            {
                // pick the largest pivot in this column
                int pivot = col;
                double best = Math.Abs(a[col, col]);
                for (int r = col + 1; r < n; r++)
                {
                    double v = Math.Abs(a[r, col]);
                    if (v > best)
                    {
                        best = v;
                        pivot = r;
                    }
                }
                if (best == 0.0 || double.IsNaN(best))
                    throw new InvalidOperationException("Cannot invert matrix. Matrix is singular");

                if (pivot != col)
                {
                    SwapRows(a, pivot, col, n);
                    SwapRows(inv, pivot, col, n);
                }

                double scale = 1.0 / a[col, col];
                for (int j = 0; j < n; j++)
                {
                    a[col, j] *= scale;
                    inv[col, j] *= scale;
                }

                for (int r = 0; r < n; r++)
                {
                    if (r == col)
                        continue;
                    double factor = a[r, col];
                    if (factor == 0.0)
                        continue;
                    for (int j = 0; j < n; j++)
                    {
                        a[r, j] -= factor * a[col, j];
                        inv[r, j] -= factor * inv[col, j];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The row vector v times this matrix: result[j] is the sum over i of v[i] * this[i, j], so
        /// v's size must equal NmrRow and the result has NmrColumn entries.
        /// </summary>
        public Vector MultiplyBy(Vector v)
        {
            if (v.Size != nmrRow)
                throw new ArgumentException("Cannot perform matrix multiplication. Matrices have invalid col / row");

            var result = new Vector(nmrColumn);
            for (int j = 0; j < nmrColumn; j++)
            {
                double accumulator = 0.0;
                for (int i = 0; i < nmrRow; i++)
                    accumulator += v[i] * values[i, j];
                result[j] = accumulator;
            }
            return result;
        }

        /// <summary>
        /// The matrix product; one's column count must equal two's row count.
        /// </summary>
        public static Matrix operator *(Matrix one, Matrix two)
        {
            if (one.nmrColumn != two.nmrRow)
                throw new ArgumentException("Cannot perform matrix multiplication. Matrices have invalid col / row");

            var result = new Matrix(one.nmrRow, two.nmrColumn);
            for (int i = 0; i < one.nmrRow; i++)
            {
                for (int j = 0; j < two.nmrColumn; j++)
                {
                    double accumulator = 0.0;
                    for (int k = 0; k < one.nmrColumn; k++)
                        accumulator += one.values[i, k] * two.values[k, j];
                    result.values[i, j] = accumulator;
                }
            }
            return result;
        }

        private static void SwapRows(double[,] m, int r1, int r2, int nmrColumn)
        {
            for (int j = 0; j < nmrColumn; j++)
            {
                double t = m[r1, j];
                m[r1, j] = m[r2, j];
                m[r2, j] = t;
            }
        }
    }
    #endregion

    #region SimpleFunction
    /// <summary>
    /// Builds functions from simpler delegates.
    /// </summary>
    public static class SimpleFunction
    {
        /// <summary>
        /// A function that ignores its argument, runs the action and returns true.
        /// </summary>
        public static Func<T, bool> CreateFromAction<T>(Action action)
        {
            return t =>
            {
                action();
                return true;
            };
        }
    }
    #endregion
}
