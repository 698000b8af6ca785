namespace Ixsalin.Image
{
   /// <summary>
   /// Factory for star searching mechanisms
   /// </summary>
   public class StarExtractor
   {
      #region Static Methods

      private static IStarExtractor fineTune = new StarExtractorFineTune();
      private static IStarExtractor advanced = new StarExtractorAdvanced();

      /// <summary>
      /// Searches stars in an image linearly using a (new) standard method
      /// </summary>
      public static IStarExtractor FineTune
      {
         get
         {
            return fineTune;
         }
      }

      /// <summary>
      /// Uses the old method to search stars on an image
      /// </summary>
      public static IStarExtractor Advanced
      {
         get
         {
            return advanced;
         }
      }
      #endregion
   }
}
