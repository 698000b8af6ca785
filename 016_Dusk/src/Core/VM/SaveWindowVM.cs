/*
 * Shows the image saver's settings in an editor and exposes the saver's save action, for a window
 * with an empty title.
 */
using System.Linq.Expressions;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.VM;
using Ixsalin.Image;

namespace Dusk.Core.VM
{
    public class SaveWindowVM : IxsalinWindowVMBase, SettingsVM
    {
        public SaveWindowVM(IImageSaver imageSaver) : base(string.Empty)
        {
            SettingsEditor = new SettingsEditor(imageSaver, true);
            // FileTypeFilter is always hidden, while Mode and Is8Bit are shown only as far as the
            // saver's own allowed flags say.
            SettingsEditor.SetVisibilityFunction("FileTypeFilter", SimpleFunctions.AlwaysFalse);
            SettingsEditor.SetVisibilityFunction("Mode", imageSaver.ModeIsAllowed);
            SettingsEditor.SetVisibilityFunction("Is8Bit", imageSaver.Is8BitAllowed);
            Save = imageSaver.Save;
        }

        public SettingsEditor SettingsEditor { get; private set; }

        public ISmartAction Save { get; private set; }
    }
}
