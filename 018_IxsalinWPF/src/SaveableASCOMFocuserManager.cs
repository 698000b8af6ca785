using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.WPF
{
    /// <summary>
    /// Models a focuser type and focuser manager which
    /// allows the diffenced focuser name to be saved.
    /// </summary>
    public class SaveableASCOMFocuserManager
    {
        /// <summary>
        /// The four handlers are stored as given and never replaced after construction, so callers
        /// share them with this object.
        /// </summary>
        public SaveableASCOMFocuserManager(
            ISetableSmartHandler<FocuserType> type,
            IFocuser focuser,
            ISetableSmartHandler<IFocuser> selectedFocuser,
            IASCOMFocuserSettings selectedName)
        {
            Type = type;
            Focuser = focuser;
            SelectedFocuser = selectedFocuser;
            SelectedName = selectedName;
        }

        public ISetableSmartHandler<FocuserType> Type { get; private set; }

        public IFocuser Focuser { get; private set; }

        public ISetableSmartHandler<IFocuser> SelectedFocuser { get; private set; }

        public IASCOMFocuserSettings SelectedName { get; private set; }
    }
}
