/*
 * Dense vector of doubles offering element-wise subtraction and division, multiplication by a
 * Matrix, magnitude and dot product. Matrix-times-vector goes through MultiplyBy, which walks the
 * matrix row by row; vector-times-matrix is delegated to the Matrix. Results are always new
 * vectors, and the operands are left untouched.
 */
using System;

namespace Ixsalin.Core
{
  public class Vector : IVector
  {
    #region Statics
    public static Vector operator * (Matrix m, Vector v)
    {
      return v.MultiplyBy (m);
    }

    public static Vector operator * (Vector v, Matrix m)
    {
      return m.MultiplyBy (v);
    }

    /// <summary>
    /// Builds a new vector of v1's size whose entries are v1[i] - v2[i].
    /// </summary>
    public static Vector operator - (Vector v1, Vector v2)
    {
      int nmrRow = v1.Size;

      if (v2.Size != nmrRow)
      {
        throw new ArgumentException ("Cannot perform vector subtraction. Vectors have different sizes");
      }

      Vector result = new Vector (nmrRow);

      for (int i = 0; i < nmrRow; ++i)
      {
        result [i] = v1 [i] - v2 [i];
      }

      return result;
    }

    /// <summary>
    /// Element-wise quotient in a new vector of v1's size; a zero entry in v2 yields infinity or
    /// NaN under double arithmetic rather than an exception.
    /// </summary>
    public static Vector operator / (Vector v1, Vector v2)
    {
      int nmrRow = v1.Size;

      if (v2.Size != nmrRow)
      {
        throw new ArgumentException ("Cannot perform vector subtraction. Vectors have different sizes");
      }

      Vector result = new Vector (nmrRow);

      for (int i = 0; i < nmrRow; ++i)
      {
        result [i] = v1 [i] / v2 [i];
      }

      return result;
    }
    #endregion

    #region Members
    int size;
    double [] values;
    #endregion

    public Vector (int size)
    {
      this.size = size;
      this.values = new double [size];
    }

    /// <summary>
    /// Keeps the given array itself, so later changes to the caller's array show through the vector
    /// and the other way round.
    /// </summary>
    public Vector (params double [] values)
    {
      this.size = values.Length;
      this.values = values;
    }

    /// <summary>
    /// Row i of the result is the sum over j of m[i,j]*values[j], so a 2x3 matrix times a length-3
    /// vector gives a length-2 vector; this vector's size must equal the matrix's column count.
    /// </summary>
    public Vector MultiplyBy(Matrix m)
    {
      if (size != m.NmrColumn)
      {
        throw new ArgumentException ("Cannot perform matrix multiplication. Matrices have invalid col / row");
      }

      int nmrRow = m.NmrRow;
      Vector result = new Vector (nmrRow);

      for (int i = 0; i < nmrRow; ++i)
      {
        double accumulator = 0.0;

        for (int j = 0; j < size; ++j)
        {
          accumulator += m [i, j] * this.values [j];
        }

        result.values [i] = accumulator;
      }

      return result;
    }

    #region getters

    public void SetValue (int i, double value)
    {
      values [i] = value;
    }

    public double this [int index]
    {
      set { values [index] = value; }
      get { return this.values [index]; }
    }

    public int Size
    {
      get { return size; }
    }

    /// <summary>
    /// For (3, 4) the squares sum to 25, giving 5; an empty vector gives 0.
    /// </summary>
    public double Magnitude
    {
      get
      {
        double accum = 0.0;
        foreach (double value in values)
        {
          accum += (value * value);
        }
        return Math.Sqrt (accum);
      }
    }

    /// <summary>
    /// Sum of pairwise products, e.g. (1,2)·(3,4) = 3 + 8 = 11; differing sizes throw a plain
    /// Exception.
    /// </summary>
    public double DotProduct (Vector v)
    {
      if (v.Size != size)
      {
        throw new Exception ("Vectors not the same size");
      }
      double sum = 0.0;
      for (int i = 0; i < size; ++i)
      {
        sum += this.values [i] * v.values [i];
      }
      return sum;
    }
    #endregion
  }
}
