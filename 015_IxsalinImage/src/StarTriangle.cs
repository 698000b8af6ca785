using Ixsalin.Core;

namespace Ixsalin.Image
{
   /// <summary>
   /// Calculates the Magnitude of three image stars forming a triangle
   /// </summary>
   public class StarTriangle : IStarTriangle
   {
      #region Fields
      private IImageStar a;
      private IImageStar b;
      private IImageStar c;
      private double width;
      private double length;
      private bool isValid;
      #endregion

      #region Constructor
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="star1"></param>
      /// <param name="star2"></param>
      /// <param name="star3"></param>
      /// <param name="minSize"></param>
      public StarTriangle(IImageStar star1, IImageStar star2, IImageStar star3, double minSize = 0)
      {
         isValid = false;
         var vector12 = star2.Position - star1.Position;
         double side12 = vector12.Magnitude();
         if (side12 < minSize)
         {
            return;
         }
         var vector13 = star3.Position - star1.Position;
         double side13 = vector13.Magnitude();
         if (side13 < minSize)
         {
            return;
         }

         var vector23 = star3.Position - star2.Position;
         double side23 = vector23.Magnitude();
         if (side23 < minSize)
         {
            return;
         }
         isValid = true;

         if (side12 > side13)
         {
            if (side12 > side23)
            {
               //a = 12
               SetABC(star1, star2, star3);
            }
            else
            {
               //a = 23
               SetABC(star2, star3, star1);
            }
         }
         else
         {
            if (side13 > side23)
            {
               //a = 13
               SetABC(star1, star3, star2);
            }
            else
            {
               //a = 23
               SetABC(star2, star3, star1);
            }
         }
         var v1 = b.Position - a.Position;
         var v2 = c.Position - a.Position;
         double s1 = v1.Magnitude();
         double s2 = v2.Magnitude();
         double theta = v1.Dot(v2)/s1;
         //length of our side
         length = s1;
         width = Equation.InvPythag(s2, theta);
      }
      #endregion

      #region Private Method
      private void SetABC(IImageStar a, IImageStar b, IImageStar c)
      {
         this.a = a;
         this.b = b;
         this.c = c;
      }
      #endregion

      #region Public Methods
      public override string ToString()
      {
         return string.Format("W:{0:f2} H:{1:f2}", Width, Length);
      }
      #endregion

      #region Public Methods
      /// <summary>
      /// Star A
      /// </summary>
      public IImageStar A
      {
         get
         {
            return a;
         }
      }

      /// <summary>
      /// Star B
      /// </summary>
      public IImageStar B
      {
         get
         {
            return b;
         }
      }

      /// <summary>
      /// Star C
      /// </summary>
      public IImageStar C
      {
         get
         {
            return c;
         }
      }

      /// <summary>
      /// Width of the triangle, using pythagaros
      /// </summary>
      public double Width
      {
         get
         {
            return width;
         }
      }

      /// <summary>
      /// Length of the triangle, the centre side of the triangle
      /// </summary>
      public double Length
      {
         get
         {
            return length;
         }
      }

      /// <summary>
      /// Whether this is valid
      /// </summary>
      public bool IsValid
      {
         get
         {
            return isValid;
         }
      }
      #endregion
   }
}
