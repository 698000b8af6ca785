/*
 * Builds the setup tab: a connect/disconnect toggle plus device choosers for the main and guide
 * cameras, which can be edited only while the equipment is disconnected.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;
using Dusk.Core.Model;

namespace Dusk.Core.VM
{
    public class SetupTabVM : VMBaseCore
    {
        public SetupTabVM(IDuskApp app)
        {
            this.ConnectDisconnectToggle = app.EquipmentManager.Connection.ConnectToggle;
            // A single handler shared by both choosers. The listener keeps it the inverse of
            // IsConnected, so a connected value of true gives canEdit false.
            var canEdit = new SmartHandler<bool>(false);
            AddListen(app.EquipmentManager.Connection.IsConnected, b => canEdit.Value = !b, true);
            MainCameraImagerManagerVM = new ImagerManagerVM(app.EquipmentManager.MainCameraManager, false, canEdit);
            GuideCameraImagerManagerVM = new ImagerManagerVM(app.EquipmentManager.GuideCameraManager, true, canEdit);
        }

        public ISmartToggle ConnectDisconnectToggle { get; private set; }

        public ImagerManagerVM MainCameraImagerManagerVM { get; private set; }

        public ImagerManagerVM GuideCameraImagerManagerVM { get; private set; }

    }
}
