/*
 * Gives the UI a SettingsEditor over the focuser and its SetPosition action, plus a HasFocuser
 * flag that is re-announced whenever the connection status changes.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using System.Linq.Expressions;

namespace Ixsalin.Image
{
    public class FocuserVM : VMBaseCore
    {
        private IFocuser focuser;

        public FocuserVM(IFocuser focuser)
            :
            base(null)
        {
            this.focuser = focuser;

            this.Settings = new SettingsEditor(focuser, true, null);
            this.SetPosition = focuser.SetPosition;

            this.AddFireChange(this.focuser.Connection.Status, () => this.HasFocuser);
        }

        public bool HasFocuser { get { return this.focuser.IsConnected(); } }

        public SettingsEditor Settings { get; private set; }

        public ISmartAction SetPosition { get; private set; }
    }
}
