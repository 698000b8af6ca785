using Ixsalin.Core;
using Ixsalin.Core.VM;

namespace Ixsalin.Image
{
   public class SimpleCamera2AppVM: StandardAppVM
   {
      #region Fields
      /// <summary>
      /// The CameraApp we are monitoring
      /// </summary>
      private ICameraApp app;
      #endregion

      #region Constructor
      /// <summary>
      /// Constructor
      /// </summary>
      public SimpleCamera2AppVM(ITimingHelper timingHelper, ICameraApp app)
         : base(timingHelper, app)
      {
         this.app = app;
         var activeCamera = app.ActiveCamera;
         //fire change on the following events
         this.AddFireChange(activeCamera.Connection.Status, () => CameraConnected);
         this.AddFireChange(activeCamera.Connection.Status, () => ConnectedText);
         this.AddFireChange(activeCamera.Name, () => CameraName);
         this.AddFireChange(activeCamera.SerialNumber, () => CameraSerial);
      }
      #endregion

      #region Public Properties
      /// <summary>
      /// Whether the active camera is connected
      /// </summary>
      public bool CameraConnected
      {
         get
         {
            return app.ActiveCamera.Connection.IsConnected();
         }
      }
      /// <summary>
      /// Text for the connected status
      /// </summary>
      public string ConnectedText
      {
         get
         {
            return app.ActiveCamera.Connection.IsConnected()  ? "Connected" : "Not Connected";
         }
      }

      /// <summary>
      /// Gets the name of the camera
      /// </summary>
      public string CameraName
      {
         get
         {
            return app.ActiveCamera.Name.Value;
         }
      }

      /// <summary>
      /// Gets the serial number of the camera
      /// </summary>
      public string CameraSerial
      {
         get
         {
            return app.ActiveCamera.SerialNumber.Value;
         }
      }
      #endregion
   }
}
