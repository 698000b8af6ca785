/*
 * Placeholder IDarkModeControl. CanControl is SmartHandler.AlwaysFalse, and DarkMode is a local
 * handler that starts false and is never forwarded to a camera. One shared instance is available
 * through Empty.
 */
using Ixsalin.Core;

namespace Ixsalin.Image {
	public class DarkModeControlEmpty : IDarkModeControl {
		static private IDarkModeControl empty = new DarkModeControlEmpty ();
		static public IDarkModeControl Empty { get { return empty; } }

		public DarkModeControlEmpty () {
			DarkMode = new SmartHandler<bool> (false);
		}
		#region IDarkModeControl implementation
		public ISmartHandler<bool> CanControl {
			get { return SmartHandler.AlwaysFalse; }
		}
		public ISetableSmartHandler<bool> DarkMode {
			get;
			private set;
		}
		#endregion
	}
}
