/*
 * Exposes the autofocuser's settings to the UI through a SettingsEditor built from the
 * IAutoFocuser, hiding the HFR, CentralPosition and ManualFocusFWHM entries.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using System.Linq.Expressions;

namespace Ixsalin.Image
{
    public class AutoFocuserVM : VMBaseCore
    {
        private IAutoFocuser autoFocuser;

        public AutoFocuserVM(IAutoFocuser autoFocuser)
            :
            base(null)
        {
            this.autoFocuser = autoFocuser;

            this.Settings = new SettingsEditor(autoFocuser, true, null);


            // Passing false hides these three, which AutoFocuser fills itself rather than taking
            // from the user.
            this.Settings.SetVisibilityFunction(() => autoFocuser.HFR, false);
            this.Settings.SetVisibilityFunction(() => autoFocuser.CentralPosition, false);
            this.Settings.SetVisibilityFunction(() => autoFocuser.ManualFocusFWHM, false);
            
        }

        public SettingsEditor Settings { get; private set; }
    }
}
