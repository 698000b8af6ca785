/*
 * Chooses which focuser the rest of the program sees. Type selects between an empty placeholder
 * and a single ASCOM focuser, and the holder returned by Focuser switches to match whenever Type
 * changes. The ASCOM focuser is always created, so its choose action is available whatever Type is
 * set to. Type, the held focuser, the selection and the ASCOM focuser are kept together in one
 * settings file.
 */
using System;
using Ixsalin.Image;
using Ixsalin.Core;
using System.Xml.Linq;
using System.IO;
namespace Ixsalin.WPF
{
    public class ASCOMFocuserManager : ArrayBase<IFocuser>, IFocuserManager, IShutdown
    {
        private FocuserEmpty emptyFocuser;
        private ASCOMFocuser realFocuser;

        private FocuserHolder focuser;
        public ASCOMFocuserManager(ITimingHelper timing, string settingsDir)
        {
            Type = new SmartHandler<Ixsalin.Image.FocuserType>(Ixsalin.Image.FocuserType.None);
            this.emptyFocuser = new FocuserEmpty();
            this.realFocuser = new ASCOMFocuser(timing, settingsDir);
            focuser = new FocuserHolder(this.emptyFocuser);

            // Registers the Type listener, so OnTypeChanged swaps the held focuser whenever Type
            // changes.
            AddListen(Type, OnTypeChanged, true);

            SelectedFocuser = new SmartHandler<IFocuser>();
            Focusers = new SimpleArray<IFocuser>();
            SaveableASCOMFocuserManager save = new SaveableASCOMFocuserManager(Type, this.Focuser, SelectedFocuser, realFocuser);
            string path = Path.Combine(settingsDir, "FocuserManager.txt");
            // An existing settings file whose root element is ASCOMFocuserManager is deleted
            // before the save file is registered; a file with any other root is left in place.
            if (File.Exists(path))
            {
                if (XDocument.Load(path).Element("ASCOMFocuserManager") != null)
                {
                    File.Delete(path);
                }
            }

            this.AddSaveFile<SaveableASCOMFocuserManager>(save, path);
        }
        /// <summary>
        /// Values other than None and ASCOM leave the current focuser unchanged.
        /// </summary>
        private void OnTypeChanged()
        {
            switch (Type.Value)
            {
                case FocuserType.None:
                    this.focuser.Set(this.emptyFocuser);
                    break;
                case FocuserType.Other:
                    this.focuser.Set(this.realFocuser);
                    break;
                default:
                    break;
            }
        }

        #region IFocuserManager Members

        public ISetableSmartHandler<FocuserType> Type { get; private set; }

        public IFocuser Focuser
        {
            get { return this.focuser; }
        }

        public ISmartAction ChooseFocuser
        {
            get { return this.realFocuser.ChooseFocuser; }
        }

        public ISetableSmartHandler<IFocuser> SelectedFocuser
        {
            get;
            private set;
        }

        public IArray<IFocuser> Focusers
        {
            get;
            private set;
        }
        #endregion
    }
}
