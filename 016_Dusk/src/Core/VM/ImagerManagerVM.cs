/*
 * Lets the user choose the camera, filter wheel, focuser and guiding telescope of one imager and
 * edit their settings. Each manager's device list is mirrored into an observable collection for
 * binding and rebuilt whenever the manager reports a change. The selected item itself lives in the
 * manager and is only read and written through this class. Show flags for the choosers come from
 * each manager's type, and CanEdit follows the handler passed in. The same class serves both the
 * main and the guide camera; showGuider picks the title and sets ShowGuider.
 */
using System;
using System.Collections.ObjectModel;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Image;

namespace Dusk.Core.VM
{
    public class ImagerManagerVM : VMBaseCore
    {
        private IImagerManager deviceManager;
        /// <summary>
        /// Backing lists for the camera and filter wheel choices. UpdateDevices refills them in
        /// place and they are assigned only in the constructor, so bound views keep the same
        /// collection objects.
        /// </summary>
        private ObservableCollection<IDevice> cameraDevices;
        private ObservableCollection<IDevice> filterWheelDevices;
        /// <summary>
        /// Supplied by the caller and only read here, through CanEdit.
        /// </summary>
        private ISmartHandler<bool> canEdit;

        public ImagerManagerVM(IImagerManager deviceManager, bool showGuider, ISmartHandler<bool> canEdit)
        {
            this.deviceManager = deviceManager;
            this.canEdit = canEdit;
            this.cameraDevices = new ObservableCollection<IDevice>();
            this.filterWheelDevices = new ObservableCollection<IDevice>();
            this.Focusers = new ObservableCollection<IFocuser>();
            this.Telescopes = new ObservableCollection<ITelescope>();
            this.Title = showGuider ? "Guide Camera" : "Main Camera";

            // Changes to both the camera list and the filter wheel list run UpdateDevices, which
            // rebuilds both collections, so a change to either one refreshes the pair.
            AddListen(deviceManager.CameraManager, () => UpdateDevices(), true);
            AddFireChange(deviceManager.CameraManager.SelectedDevice, () => SelectedCamera);

            IFilterWheelManager fwManager = deviceManager.FilterWheelManager;
            this.FilterWheelSettings = new SettingsEditor(fwManager, true);
            AddListen(fwManager.DeviceManager, () => UpdateDevices(), true);
            AddFireChange(fwManager.DeviceManager.SelectedDevice, () => SelectedFilterWheel);
            AddFireChange(fwManager.Type, () => ShowFilterWheelDevices);

            //Focuser
            this.FocuserSettings = new SettingsEditor(deviceManager.FocuserManager, true);
            AddFireChange(deviceManager.FocuserManager.Type, () => ShowChooseFocuser);
            AddListen(deviceManager.FocuserManager.Focusers, () => UpdateFocusers(), true);

            //Guider
            ShowGuider = showGuider;
            this.GuiderSettings = new SettingsEditor(deviceManager.GuiderManager, true);
            AddFireChange(deviceManager.GuiderManager.Type, () => ShowChooseGuider);
            AddListen(deviceManager.GuiderManager.Telescopes, () => UpdateTelescopes(), true);

            // can edit
            AddFireChange(canEdit, () => CanEdit);
        }

        private void UpdateDevices()
        {
            // The selection is read before Clear and written back after refilling. If the
            // previously selected device is no longer in the list, the manager still receives it
            // back as the selection.
            IDevice camDev = this.SelectedCamera;
            this.cameraDevices.Clear();
            foreach (IDevice device in deviceManager.CameraManager)
            {
                this.cameraDevices.Add(device);
            }
            this.SelectedCamera = camDev;

            // The filter wheel list goes through the same read, refill and restore steps.
            IDevice wheelDev = this.SelectedFilterWheel;
            this.filterWheelDevices.Clear();
            foreach (IDevice device in deviceManager.FilterWheelManager.DeviceManager)
            {
                this.filterWheelDevices.Add(device);
            }
            this.SelectedFilterWheel = wheelDev;
        }

        private void UpdateFocusers()
        {
            // Focusers use the same pattern: read the selection, refill from the manager, then
            // restore the selection.
            IFocuser focuser = this.SelectedFocuser;
            this.Focusers.Clear();
            foreach (IFocuser focker in deviceManager.FocuserManager.Focusers)
            {
                this.Focusers.Add(focker);
            }
            this.SelectedFocuser = focuser;
        }

        private void UpdateTelescopes()
        {
            // Guiding telescopes use the same pattern as the device and focuser lists.
            ITelescope telescope = this.SelectedTelescope;
            this.Telescopes.Clear();
            foreach (ITelescope tel in deviceManager.GuiderManager.Telescopes)
            {
                this.Telescopes.Add(tel);
            }
            this.SelectedTelescope = telescope;
        }

        public string Title { get; private set; }

        public ObservableCollection<IDevice> CameraDevices { get { return cameraDevices; } }

        /// <summary>
        /// The selection is not copied locally. Getter and setter go straight to the camera
        /// manager's handler, and the constructor's fire-change link re-announces it whenever the
        /// manager changes it.
        /// </summary>
        public IDevice SelectedCamera { get { return this.deviceManager.CameraManager.SelectedDevice.Value; } set { this.deviceManager.CameraManager.SelectedDevice.Value = value; } }

        public SettingsEditor FilterWheelSettings { get; private set; }

        /// <summary>
        /// The filter wheel device chooser appears only when the filter wheel source is External.
        /// </summary>
        public bool ShowFilterWheelDevices { get { return this.deviceManager.FilterWheelManager.Type.Value == FilterWheelSource.External; } }

        public ObservableCollection<IDevice> FilterWheelDevices { get { return filterWheelDevices; } }

        public IDevice SelectedFilterWheel { get { return this.deviceManager.FilterWheelManager.DeviceManager.SelectedDevice.Value; } set { this.deviceManager.FilterWheelManager.DeviceManager.SelectedDevice.Value = value; } }

        public ObservableCollection<IFocuser> Focusers { get; private set; }

        public IFocuser SelectedFocuser { get { return this.deviceManager.FocuserManager.SelectedFocuser.Value; } set { this.deviceManager.FocuserManager.SelectedFocuser.Value = value; } }

        public SettingsEditor FocuserSettings { get; private set; }

        /// <summary>
        /// Any focuser type other than None shows the focuser chooser.
        /// </summary>
        public bool ShowChooseFocuser { get { return this.deviceManager.FocuserManager.Type.Value != FocuserType.None; } }

        /// <summary>
        /// Read through the manager's current Focuser on every access, so the action follows
        /// whichever focuser the manager holds at that moment.
        /// </summary>
        public ISmartAction ChooseFocuser { get { return this.deviceManager.FocuserManager.Focuser.ChooseFocuser; } }

        public ObservableCollection<ITelescope> Telescopes { get; private set; }

        public ITelescope SelectedTelescope { get { return this.deviceManager.GuiderManager.SelectedTelescope.Value; } set { this.deviceManager.GuiderManager.SelectedTelescope.Value = value; } }

        public bool ShowGuider { get; private set; }

        public SettingsEditor GuiderSettings { get; private set; }

        /// <summary>
        /// The telescope chooser appears only when the guider control source is Telescope.
        /// </summary>
        public bool ShowChooseGuider { get { return this.deviceManager.GuiderManager.Type.Value == GuiderControlSource.Telescope; } }

        public ISmartAction ChooseGuider { get { return this.deviceManager.GuiderManager.ChooseTelescope; } }

        public bool CanEdit { get { return canEdit.Value; } }
    }
}
