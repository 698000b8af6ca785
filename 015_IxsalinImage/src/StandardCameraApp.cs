using Ixsalin.Core;

namespace Ixsalin.Image
{
   /// <summary>
   /// Standard application that handles starting the camera API
   /// </summary>
   public class StandardCameraApp : StandardApp
   {
      #region Fields
      private IArtemisDLL artemisDLL;
      #endregion

      #region Constructor
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="name"></param>
      /// <param name="appType"></param>
      /// <param name="timing"></param>
      /// <param name="artemisDLL"></param>
      protected StandardCameraApp(string name, IxsalinApplicationType appType, ITimingHelper timing, IArtemisDLL artemisDLL = null)
         : base(name, appType, timing)
      {
         if (artemisDLL == null)
         {
            this.artemisDLL = Ixsalin.Core.ArtemisDLL.Direct;
         }
         else
         {
            this.artemisDLL = artemisDLL;
         }

         APIVersion = new SmartHandlerHolder<int>(this.artemisDLL.APIVersion);
         DLLVersion = new SmartHandlerHolder<int>(this.artemisDLL.DLLVersion);
   
      }
      #endregion

      #region Public PRoperties
      /// <summary>
      /// The Version of the API
      /// </summary>
      public ISmartHandler<int> APIVersion { get; private set; }

      /// <summary>
      /// The Version of the Artemis DLL
      /// </summary>
      public ISmartHandler<int> DLLVersion { get; private set; }
      #endregion
   }
}
