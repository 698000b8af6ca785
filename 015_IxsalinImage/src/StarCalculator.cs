using Ixsalin.Core;

namespace Ixsalin.Image
{
   /// <summary>
   /// Calculates properties relating to an array of stars
   /// </summary>
   public class StarCalculator
   {
      #region Static Public Methods
      /// <summary>
      /// Calulates the centre of multiple stars
      /// </summary>
      /// <param name="stars"></param>
      /// <returns></returns>
      public static Point2D CalculateCentre(IArray<IImageStar> stars)
      {
         Stats statsX = new Stats();
         Stats statsY = new Stats();
         foreach (ImageStar star in stars)
         {
            var pt = star.Position;
            statsX.AddData(pt.X);
            statsY.AddData(pt.Y);
         }
         return new Point2D(statsX.Mean, statsY.Mean);
      }

      /// <summary>
      /// Find the centres of the two sample of stars
      /// </summary>
      /// <param name="pairs"></param>
      /// <param name="aCentre"></param>
      /// <param name="bCentre"></param>
      /// <returns></returns>
      public static IArray<IStarPair> Adjust(IArray<IStarPair> pairs, Point2D aCentre, Point2D bCentre)
      {
         SimpleArray<IStarPair> ret = new SimpleArray<IStarPair>();

         foreach (StarPair pair in pairs)
         {
            var a1 = pair.A;
            var b1 = pair.B;
            ImageStar newA = new ImageStar(a1.Position.DiffAsPoint(aCentre), a1.Width, a1.Height, a1.Radius, a1.XStart, a1.XEnd);
            ImageStar newB = new ImageStar(b1.Position.DiffAsPoint(bCentre), b1.Width, b1.Height, b1.Radius, b1.XStart, b1.XEnd);
            ret.Add(new StarPair(newA, newB, newA.Position.DistanceTo(newB.Position)), true);
         }
         return ret;
      }

      /// <summary>
      /// Calculates the average shift between the two sets of stars
      /// </summary>
      /// <param name="pairs"></param>
      /// <returns></returns>
      public static DPoint2D CalculateAverageShift(IArray<IStarPair> pairs)
      {
         Stats statsX = new Stats();
         Stats statsY = new Stats();
         if (pairs.Count == 0)
         {
            return new DPoint2D(0, 0);
         }

         foreach (IStarPair pair in pairs)
         {
            var diff = pair.A.Position - pair.B.Position;
            statsX.AddData(diff.DX);
            statsY.AddData(diff.DY);
         }

         return new DPoint2D(statsX.Mean, statsY.Mean);
      }
      #endregion
   }
}
