using System.Linq.Expressions;
using System.Windows.Input;
using Ixsalin.Core;
using Ixsalin.Core.VM;
using Ixsalin.Image;
using Ixsalin.WPF;

namespace Ixsalin.View
{
    /// <summary>
    /// This is the viewmodel of the image saver with infinity
    /// </summary>
    public class InfinityImageSaverVM : SettingsVMBaseWPF
    {
        #region Members

        private bool isOpen;
        private ICommand open;
        private ICommand close;
        private ICommand save;
        #endregion

        /// <summary>
        /// Default construtor
        /// </summary>
        /// <param name="imageSaver">image saver</param>
        public InfinityImageSaverVM(IImageSaver imageSaver)
            : base(imageSaver, true)
        {
            // The file name field is never shown in this panel, whatever the saver allows.
            settingsEditor.SetVisibilityFunction("FileName", SimpleFunctions.AlwaysFalse);
            settingsEditor.SetVisibilityFunction("Mode", imageSaver.ModeIsAllowed);
            settingsEditor.SetVisibilityFunction("Is8Bit", imageSaver.Is8BitAllowed);
            // The panel starts closed; only the open and close commands change this flag.
            isOpen = false;
            // Opening is only possible while the save action can run, so the panel cannot be shown
            // when saving is unavailable.
            open = CreateCommand(new SmartAction(() => UpdateStruct(ref isOpen, true, "IsOpen"), imageSaver.Save.CanPerform));
            close = CreateCommand(() => UpdateStruct(ref isOpen, false, "IsOpen"));
            save = CreateCommand(imageSaver.Save);
            // After every save the panel closes itself by running the close command, which resets
            // IsOpen to false.
            AddAction(imageSaver.Save, () => this.Close.Execute(null));
        }
        /// <summary>
        /// Gets the open
        /// </summary>
        public ICommand Open
        {
            get { return open; }
        }
        /// <summary>
        /// Gets the close
        /// </summary>
        public ICommand Close
        {
            get { return close; }
        }
        /// <summary>
        /// Gets if open or not
        /// </summary>
        public bool IsOpen
        {
            get { return isOpen; }
        }
        /// <summary>
        /// Gets the save
        /// </summary>
        public ICommand Save
        {
            get { return save; }
        }
    }
}
