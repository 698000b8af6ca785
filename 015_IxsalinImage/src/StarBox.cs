using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
   /// <summary>
   /// A box discovered on lines with (possibly) a star in the centre
   /// </summary>
   class StarBox
   {
      #region Fields
      private int startLine;
      private int endLine;
      private int xMin;
      private int xMax;
      private double xStart;
      private double xEnd;
      private bool isValid;
      private bool isCombo;
      private bool hasHighValues;
      #endregion

      #region Private Constructor
      /// <summary>
      /// Private constructor
      /// </summary>
      /// <param name="box"></param>
      private StarBox(StarBox box)
      {
         startLine = box.startLine;
         endLine = box.endLine;
         xMin = box.xMin;
         xMax = box.xMax;
         isValid = box.isValid;
         xStart = box.xStart;
         xEnd = box.xEnd;
         isCombo = box.IsCombo;
         hasHighValues = box.hasHighValues;
      }
      #endregion

      #region Public Methods
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="line">Line ID</param>
      /// <param name="region">Region</param>
      public StarBox(int line, StarLineRegion region)
      {
         startLine = line;
         endLine = line;
         xMin = region.Start;
         xMax = region.End;
         isValid = region.IsValid;
         xStart = Equation.Mid(xMin, xMax);
         xEnd = xStart;
         isCombo = false;
         hasHighValues = region.HasHighValues;
      }

      /// <summary>
      /// Try add the given region to this box
      /// </summary>
      /// <param name="line"></param>
      /// <param name="region"></param>
      /// <returns></returns>
      public bool TryAdd(int line, StarLineRegion region)
      {
         if (region.End < xMin || region.Start > xMax)
         {
            return false;
         }
         endLine = line;
         if (region.Start < xMin)
         {
            xMin = region.Start;
         }
         if (region.End > xMax)
         {
            xMax = region.End;
         }
         xEnd = Equation.Mid(region.Start, region.End);
         if (!region.IsValid)
         {
            isValid = false;
         }
         if (region.HasHighValues)
         {
            hasHighValues = true;
         }
         return true;
      }

      /// <summary>
      /// Creates a star based on the information in this box
      /// </summary>
      /// <returns></returns>
      public ImageStar CreateStar()
      {
         double width = xMax - xMin;
         double height = endLine - startLine;
         double halfWidth = 0.5*width;
         double halfHeight = 0.5*height;
         double starX = ((double) xMin) + halfWidth;
         double starY = ((double) startLine) + halfHeight;
         double r = Math.Sqrt(halfWidth*halfWidth + halfHeight*halfHeight);
         return new ImageStar(starX, starY, width, height, r, xStart, xEnd);
      }

      /// <summary>
      /// Combine the regions into a single box
      /// </summary>
      /// <param name="boxes"></param>
      /// <returns></returns>
      public static StarBox Combine(IArray<StarBox> boxes)
      {
         int count = boxes.Count;
         if (count == 0)
         {
            return null;
         }
         StarBox ret = new StarBox(boxes[0]);
         ret.isCombo = true;
         for (int i = 1; i < count; i++)
         {
            var other = boxes[i];
            if (other.startLine < ret.startLine)
            {
               ret.startLine = other.startLine;
            }
            if (other.endLine > ret.endLine)
            {
               ret.endLine = other.endLine;
            }
            if (other.xMin < ret.xMin)
            {
               ret.xMin = other.xMin;
            }
            if (other.xMax > ret.xMax)
            {
               ret.xMax = other.xMax;
            }
            if (!other.isValid)
            {
               ret.isValid = false;
            }
            if (other.hasHighValues)
            {
               ret.hasHighValues = true;
            }
         }
         return ret;
      }

      /// <summary>
      /// String conversion
      /// </summary>
      /// <returns></returns>
      public override string ToString()
      {
         return string.Format("Y:{0}->{1}  X:{2}->{3}", startLine, endLine, xMin, xMax);
      }
      #endregion

      #region Public Properties
      /// <summary>
      /// Whether this starbox is valid
      /// </summary>
      public bool IsValid
      {
         get
         {
            return isValid && hasHighValues;
         }
      }

      /// <summary>
      /// Whether this is a combo
      /// </summary>
      public bool IsCombo
      {
         get
         {
            return isCombo;
         }
      }

      /// <summary>
      /// Gets the end line of the star
      /// </summary>
      public int EndLine
      {
         get
         {
            return endLine;
         }
      }
      #endregion
   }
}
