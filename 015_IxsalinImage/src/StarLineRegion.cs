namespace Ixsalin.Image
{
   /// <summary>
   /// Information relating to a star inside an image line
   /// </summary>
   struct StarLineRegion
   {
      #region Fields
      private int start;
      private int end;
      private bool isValid;
      private bool hasHighValues;
      #endregion

      #region Constructor
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="start">Start of star</param>
      /// <param name="end">End of star</param>
      /// <param name="isValid">Whether region is valid as a star</param>
      /// <param name="hasHighValues">Has high vales in image</param>
      public StarLineRegion(int start, int end, bool isValid, bool hasHighValues)
      {
         this.start = start;
         this.end = end;
         this.isValid = isValid;
         this.hasHighValues = hasHighValues;
      }
      #endregion

      #region Public Properties
      /// <summary>
      /// Gets the start of the star
      /// </summary>
      public int Start
      {
         get
         {
            return start;
         }
      }

      /// <summary>
      /// Gets the end of the star
      /// </summary>
      public int End
      {
         get
         {
            return end;
         }
      }

      /// <summary>
      /// Whether this region has valid properties
      /// </summary>
      public bool IsValid
      {
         get
         {
            return isValid;
         }
      }

      /// <summary>
      /// Whether this region has high values compared to the rest of the image
      /// </summary>
      public bool HasHighValues
      {
         get
         {
            return hasHighValues;
         }
      }
      #endregion
   }
}
