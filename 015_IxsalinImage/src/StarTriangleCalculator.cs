/*
 * Builds every valid triangle from three distinct image stars and collects them in an array
 * ordered by each triangle's Length. Each unordered triple is visited once, with i < j < k.
 * Triangles with any side shorter than minSide are left out.
 */
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.Image
{
   /// <summary>
   /// Class containing static methods relating to the <see cref="StarTriangle"/>
   /// </summary>
   public class StarTriangleCalculator
   {
      #region Static Public Methods
      /// <summary>
      /// Calculates the array of star triangle processed from the image stars
      /// </summary>
      /// <param name="imageStars"></param>
      /// <param name="minSide"></param>
      /// <returns></returns>
      public static IArray<IStarTriangle> CalculateTriangles(IArray<IImageStar> imageStars, double minSide)
      {
         // The comparer never returns equal, so triangles of equal Length are ranked as Less.
         OrderedArray<IStarTriangle> starTriangles = new OrderedArray<IStarTriangle>((a, b) =>
         {
            return a.Length > b.Length ? InEquality.Greater : InEquality.Less;
         }, int.MaxValue);
         int count = imageStars.Count;
         // Fewer than three stars cannot form a triangle, so the empty ordered array is returned.
         if (count < 3)
         {
            return starTriangles;
         }
         for (int i = 0; i < count - 2; i++)
         {
            IImageStar star1 = imageStars[i];
            for (int j = i + 1; j < count - 1; j++)
            {
               IImageStar star2 = imageStars[j];
               // Skips every k for this pair at once, since StarTriangle would reject the triangle
               // on its first side anyway.
               if (star1.Position.DistanceTo(star2.Position) < minSide)
               {
                  continue;
               }
               for (int k = j + 1; k < count; k++)
               {
                  IImageStar star3 = imageStars[k];
                  // StarTriangle checks all three sides against minSide and sets IsValid.
                  var triangle = new StarTriangle(star1, star2, star3, minSide);
                  if (triangle.IsValid)
                  {
                     starTriangles.Add(triangle);
                  }
               }
            }
         }
         return starTriangles;
      }
      #endregion
   }
}
