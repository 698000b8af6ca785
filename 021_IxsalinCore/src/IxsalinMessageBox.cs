/*
 * Routes message-box requests to one process-wide handler set through SetHandlerImpl; until one is
 * set, ShowMessage only writes a debug note, and HasHandler lets callers check first.
 */
namespace Ixsalin.Core
{
	public static class IxsalinMessageBox
	{
		#region Members

		static IIxsalinMessageBoxImpl handlerImpl;

		#endregion

		#region Public Methods

		public static void SetHandlerImpl( IIxsalinMessageBoxImpl handlerImpl )
		{
			IxsalinMessageBox.handlerImpl = handlerImpl;
		}

		public static void ShowMessage(string title, string message)
		{
			if (handlerImpl != null)
			{
				handlerImpl.ShowMessage(title, message);
			}
			else
			{
				DebugReporter.WriteMessage("IxsalinMessageBox: An error handler has not been set before trying to show a message");
			}
		}
		#endregion

		#region Properties

		public static bool HasHandler
		{
			get { return handlerImpl != null; }
		}

		#endregion
	}
}
