using Ixsalin.Core;

namespace Ixsalin.Image
{
   /// <summary>
   /// Original method for search Stars by searching a max star on each line without a margin in the image
   /// </summary>
   public class StarExtractorAdvanced : IStarExtractor
   {
      #region Enumerations
      enum PositionInfo
      {
         Below = 0,
         GoingUp = 1,
         GoingDown = 2
      }
      #endregion

      #region Fields
      SimpleArray<ImageStar> stars;
      StarCreator creator;
      #endregion

      #region Constructor
      /// <summary>
      /// Class Constructor
      /// </summary>
      public StarExtractorAdvanced()
      {
         stars = new SimpleArray<ImageStar>();
         creator = new StarCreator();
      }
      #endregion

      #region IStarSearching Members
      public IArray<IImageStar> ExtractStars(IPixelList pixels)
      {
         ushort[] ptr = pixels.RawArray;
         int width = pixels.Width;
         int height = pixels.Height;
         IStats stats = pixels.Stats;
         //clears the stars
         stars.Clear();
         creator.Reset();
         //calculates the star threshold
         double starThreshold = stats.Mean + 2 * stats.SD;
         int offset = 0;
         PositionInfo xPosInfo = PositionInfo.Below;
         ushort lastValue = 0;
         //start of the current star region on the line
         int? foundX = null;
         for (int y = 0; y < height; y++)
         {
            //start each row below the star threshold
            xPosInfo = PositionInfo.Below;
            //process row
            //check what actions we need to take, for contiguous pixels etc
            bool valid = true;
            for (int x = 0; x < width; x++)
            {
               //get current value
               ushort v = ptr[offset];
               //this enum controls what actions we take

               if (v > starThreshold)
               {
                  switch (xPosInfo)
                  {
                     case StarExtractorAdvanced.PositionInfo.Below:
                        foundX = x;
                        xPosInfo = StarExtractorAdvanced.PositionInfo.GoingUp;
                        valid = true;
                        break;
                     case StarExtractorAdvanced.PositionInfo.GoingUp:
                        //found a peak - change the flag
                        if (v < lastValue)
                        {
                           xPosInfo = PositionInfo.GoingDown;
                        }
                        break;
                     case StarExtractorAdvanced.PositionInfo.GoingDown:
                        if (v > lastValue)
                        {
                           //star is invalid
                           valid = false;
                        }
                        break;
                  }
                  lastValue = v;
               }
               else
               {
                  if (foundX.HasValue)
                  {
                     creator.AddRegion(y, new StarLineRegion(foundX.Value, x - 1, valid, true));
                     foundX = null;
                  }
                  xPosInfo = StarExtractorAdvanced.PositionInfo.Below;
               }
               offset ++;
            }//end of line loop
            if (foundX != null)
            {
               creator.AddRegion(y, new StarLineRegion(foundX.Value, width - 1, valid, true));
               foundX = null;
            }
            //move to next line
            creator.StartNewLine(y + 1);
         }//end of height loop
         creator.Complete();
         return creator.Stars;
      }
      #endregion
   }
}
