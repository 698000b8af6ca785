/*
 * View model for the filter wheel setup dialog. It mirrors the device manager into two observable
 * collections, the available wheels and the filters of the current wheel, and rebuilds each in
 * full whenever its source changes. The selected wheel is not stored here: SelectedFilterWheel
 * reads and writes the manager's SelectedDevice, and changes there raise notifications for the
 * selection and for ShowFilterWheelVM. OK, Cancel and Trace pass straight through to the model,
 * and a please-wait flag stays set until the first timing cycle.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.WPF;

namespace FilterWheelDriver.Core.VM
{
    public class FilterWheelSetupWindowVM : Ixsalin.Core.VM.StandardAppVM
    {
        #region Members
        private FilterWheelDriver.Core.Model.IFilterWheelSetupWindowApp app;
        private ObservableCollection<IDevice> filterWheelDevices;
        #endregion

        #region Constructors
        public FilterWheelSetupWindowVM(ITimingHelper timing, FilterWheelDriver.Core.Model.IFilterWheelSetupWindowApp app) : base(timing, app)
        {
            this.app = app;
            this.AppVersionDescriptionShort = String.Format("{0} {1}", Path.GetFileName(app.AppName), app.Version);
            this.filterWheelDevices = new ObservableCollection<IDevice>();
            this.FilterWheelVM = new FilterWheelVM(app.FilterWheelManager.FilterWheel);
            this.Filters = new ObservableCollection<IFilter>();            
            // The filter list is refilled whenever the current wheel's filter values change.
            base.AddListen(app.FilterWheelManager.FilterWheel.Filters.Values, this.UpdateFilters, true);
            // A change in the wheel's position count also rebuilds the device list.
            base.AddListen(app.FilterWheelManager.FilterWheel.NmrPosition, this.UpdateDevices, false);
            base.AddListen(app.FilterWheelManager, this.UpdateDevices, true);
            // Both properties read through to SelectedDevice, so their change notifications have
            // to be raised from here.
            base.AddFireChange(app.FilterWheelManager.SelectedDevice, () => this.SelectedFilterWheel);
            base.AddFireChange(app.FilterWheelManager.SelectedDevice, () => this.ShowFilterWheelVM);
            this.ShowPleaseWait = true;
            // ShowPleaseWait is an auto-property with no notification of its own, so the change is
            // announced explicitly on the next timing cycle.
            timing.CallNextCycle(() => { this.ShowPleaseWait = false; base.FireChange(() => this.ShowPleaseWait); });
        }
        #endregion

        #region Private method
        private void UpdateFilters()
        {
            this.Filters.Clear();
            foreach (var filter in app.FilterWheelManager.FilterWheel.Filters.Values)
            {
                this.Filters.Add(filter);
            }
        }
        private void UpdateDevices()
        {
            // The selection is saved before clearing and written back afterwards, so rebuilding
            // the list leaves the manager's SelectedDevice as it was.
            IDevice selected = this.SelectedFilterWheel;
            this.filterWheelDevices.Clear();
            foreach (var device in app.FilterWheelManager)
            {
                this.filterWheelDevices.Add(device);
            }
            this.SelectedFilterWheel = selected;
        }
        #endregion

        #region Properties
        public string AppVersionDescriptionShort { get; private set; }

        public string Title
        {
            get
            {
                // The window title depends only on the ASCOM flag.
                if (this.IsASCOM)
                    return "Skyward Filter Wheel Chooser";
                return "Skyward Filter Wheel Runner";
            }
        }
        public ObservableCollection<IDevice> FilterWheelDevices
        {
            get { return filterWheelDevices; }
        }
        public IDevice SelectedFilterWheel
        {
            get { return app.FilterWheelManager.SelectedDevice.Value; }
            set { app.FilterWheelManager.SelectedDevice.Value = value; }
        }
        public FilterWheelVM FilterWheelVM { get; private set; }
        public bool ShowFilterWheelVM
        {
            // Negation of SelectedDeviceIsNone for the manager; its change notification is raised
            // on every SelectedDevice change.
            get { return IDeviceManagerFilterWheelExtender.SelectedDeviceIsNone(app.FilterWheelManager) == false; }
        }
        public ObservableCollection<IFilter> Filters { get; private set; }
        public ISmartAction OK { get { return app.OK; } }
        public ISmartAction Cancel { get { return app.Cancel; } }
        public bool Trace
        {
            get { return app.Trace.Value; }
            set { app.Trace.Value = value; }
        }
        public bool ShowPleaseWait { get; set; }
        public bool IsASCOM
        {
            get { return app.IsASCOM.Value; }
        }
        #endregion
    }
}
