/*
 * Chooses between a placeholder focuser and the supplied real one according to Type. The choice is
 * exposed through a single FocuserHolder, so consumers keep one Focuser reference while the target
 * changes. Setting Type to None points the holder at the placeholder, and Other points it at the
 * real focuser. ChooseFocuser sets Type to Other and is built with a flag that is true only when a
 * real focuser was given; Focusers then lists just that one. The manager is registered with a
 * settings file, FocuserManager.txt, in settingsDir.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;
    using System.IO;

    /// <summary>
    /// Controls all focuser mode and handling
    /// </summary>
    public class FocuserManager : BaseListener, IFocuserManager
    {
        private FocuserEmpty emptyFocuser;
        private IFocuser realFocuser;
        private FocuserHolder focuser;

        public FocuserManager(string settingsDir, IFocuser realFocuser)
        {
            Type = new SmartHandler<FocuserType>(FocuserType.None);
            emptyFocuser = new FocuserEmpty();
            this.realFocuser = realFocuser;
            focuser = new FocuserHolder(emptyFocuser);
            SelectedFocuser = new SmartHandler<IFocuser>(realFocuser);
            Focusers = realFocuser != null ? new SimpleArray<IFocuser>(realFocuser) : new SimpleArray<IFocuser>();
            ChooseFocuser = new SmartAction(realFocuser != null, () => Type.Value = FocuserType.Other);

            base.AddListen(Type, OnTypeChanged, true);
            base.AddSaveFile(this, Path.Combine(settingsDir, "FocuserManager.txt"), true);
        }

        private void OnTypeChanged()
        {
            // Any other FocuserType value leaves the holder on its current focuser.
            switch (Type.Value)
            {
                case FocuserType.None:
                    focuser.Set(emptyFocuser);
                    break;

                case FocuserType.Other:
                    focuser.Set(realFocuser);
                    break;
            }
        }

        #region IFocuserManager Members

        public ISetableSmartHandler<FocuserType> Type { get; private set; }
        public IFocuser Focuser { get { return focuser; } }
        public ISetableSmartHandler<IFocuser> SelectedFocuser { get; private set; }
        public IArray<IFocuser> Focusers { get; private set; }
        public ISmartAction ChooseFocuser { get; private set; }

        #endregion
    }
}
