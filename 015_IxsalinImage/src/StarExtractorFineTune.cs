using Ixsalin.Core;

namespace Ixsalin.Image
{
   /// <summary>
   /// Searches Stars on an array using a simple method with an image margin of 5 pixels
   /// </summary>
   public class StarExtractorFineTune : IStarExtractor
   {
      #region Fields
      private SimpleArray<IImageStar> stars;
      private StarCreator creator;
      const int PixelMargin = 5;
      #endregion

      #region Constructor
      /// <summary>
      /// Class Constructor
      /// </summary>
      public StarExtractorFineTune()
      {
         stars = new SimpleArray<IImageStar>();
         creator = new StarCreator();
      }
      #endregion

      #region IStarExtractor Members
      public IArray<IImageStar> ExtractStars(IPixelList pixels)
      {
         ushort[] ptr = pixels.RawArray;

         int width = pixels.Width;
         int height = pixels.Height;
         var stats = pixels.Stats;
         //clears the stars
         stars.Clear();
         creator.Reset();
         //calculates the star threshold
         double lowThreshold = stats.Mean + 2 * stats.SD;
         double highThreshold = stats.Mean + 2 * stats.SD;
         int xEnd = width - PixelMargin;
         int yEnd = height - PixelMargin;
         //offset by yMargin
         int offset = PixelMargin * width;
         //offset by x
         offset += PixelMargin;
         int? lastXID = null;
         bool hasHighValues = false;
         for (int y = PixelMargin; y < yEnd; y++)
         {
            for (int x = PixelMargin; x < xEnd; x++)
            {
               //get current value
               var v = ptr[offset];
               //compare to star threshold
               if (v > lowThreshold)
               {
                  if (lastXID == null)
                  {
                     //record x start
                     lastXID = x;
                  }

                  if (v > highThreshold)
                  {
                     hasHighValues = true;
                  }
               }
               else
               {
                  if (lastXID != null)
                  {
                     //not in star section, if we have recorded a star area then move to next stage
                     creator.AddRegion(y, new StarLineRegion(lastXID.Value, x - 1, true, hasHighValues));
                     lastXID = null;
                     hasHighValues = false;
                  }
               }
               //move offset once
               offset++;
            }
            //end of row, if in star then find area
            if (lastXID != null)
            {
               creator.AddRegion(y, new StarLineRegion(lastXID.Value, xEnd - 1, true, hasHighValues));
               lastXID = null;
               hasHighValues = false;
            }
            //move to next line
            creator.StartNewLine(y + 1);
            //move offset by yMargin
            offset += 2 * PixelMargin;
         }
         creator.Complete();
         return creator.Stars;
      }
      #endregion
   }
}
