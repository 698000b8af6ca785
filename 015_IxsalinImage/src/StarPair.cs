using Ixsalin.Core;

namespace Ixsalin.Image
{
   /// <summary>
   /// A pair of image stars with a reference and a distance to other star
   /// </summary>
   public struct StarPair : IStarPair
   {
      private IImageStar a;
      private IImageStar b;
      private double distance;
      private double size;
      private DPoint2D vectorAB;

      public StarPair(IImageStar a, IImageStar b, double dist)
      {
         this.a = a;
         this.b = b;
         distance = dist;
         vectorAB = b.Position - a.Position;
         size = a.Radius > b.Radius ? b.Radius : a.Radius;
      }

      public override string ToString()
      {
         return string.Format("Dist: {0:f2}", distance);
      }

      /// <summary>
      /// First image star
      /// </summary>
      public IImageStar A
      {
         get
         {
            return a;
         }
      }

      /// <summary>
      /// Second image start
      /// </summary>
      public IImageStar B
      {
         get
         {
            return b;
         }
      }

      /// <summary>
      /// Distance between the pair
      /// </summary>
      public double Distance
      {
         get
         {
            return distance;
         }
      }

      /// <summary>
      /// SIze of the smallest star
      /// </summary>
      public double Size
      {
         get
         {
            return size;
         }
      }

      /// <summary>
      /// Vector AB in pixels
      /// </summary>
      public DPoint2D VectorAB
      {
         get
         {
            return vectorAB;
         }
      }
   }
}
