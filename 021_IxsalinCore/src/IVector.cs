/*
 * Contract for a fixed-size vector of doubles with indexed access, Euclidean length and dot
 * product.
 */
namespace Ixsalin.Core
{
  public interface IVector
  {
    int Size { get ; }
    double Magnitude { get ; }
    double this [int index] {get ; set;}
    void SetValue (int i, double value);
    double DotProduct (Vector v);
  }
}
