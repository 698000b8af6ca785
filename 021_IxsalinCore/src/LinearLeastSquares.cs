using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// This class calculates M and C of the equation Y = MX + C from a set of X and Y points.
    /// </summary>
    public class LinearLeastSquares
    {
        /// <summary>
        /// Perform a 2D linear least squares calculation.
        /// </summary>
        /// <param name="a">This is a matrix of X values.</param>
        /// <param name="b">This is a vector of Y values.</param>
        /// <param name="m">This is the out M value.</param>
        /// <param name="c">This is the out C value.</param>
        /// <returns>This always returns true.</returns>
        public static bool Calculate2D(Matrix a, Vector b, out double m, out double c)
        {
            if (a.NmrColumn != 2)
            { throw new System.ArgumentException("Matrix a must have 2 rows!"); }

            if (b.Size != a.NmrRow)
            { throw new System.ArgumentException("Vector b must have size = a.NmrRow!"); }

            Matrix aTrans = a.Transpose();

            Vector solution = (aTrans * a).Inverse() * aTrans * b;

            m = solution[0];
            c = solution[1];

            return true;
        }
    }
}
