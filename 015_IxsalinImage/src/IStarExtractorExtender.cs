using Ixsalin.Core;
using static Ixsalin.Core.Performance;

namespace Ixsalin.Image
{
   /// <summary>
   /// Extends the IStarExtractor class
   /// </summary>
   public static class IStarExtractorExtender
   {
      #region Public Methods
      /// <summary>
      /// Extract the stars from the given image, using the main pixel list
      /// if greyscale, the image
      /// </summary>
      /// <param name="startExtractor"></param>
      /// <param name="image"></param>
      /// <returns></returns>
      public static IArray<IImageStar> ExtractStars(this IStarExtractor startExtractor, IImage image)
      {
         return App.TimeFunction(IxsalinImagePerformanceSections.StarSearching, DoExtractStars, startExtractor, image);
      }

      private static IArray<IImageStar> DoExtractStars(IStarExtractor startExtractor, IImage image)
      {
         IPixelList pixels = image.GetMainPixelList();
         if (pixels == null)
         {
            return SimpleArray<IImageStar>.Empty;
         }

         return startExtractor.ExtractStars(pixels);
      }
      #endregion
   }
}
