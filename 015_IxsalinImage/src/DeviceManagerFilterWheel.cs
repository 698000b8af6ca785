/*
 * Maintains the selectable list of filter wheels that the Artemis DLL reports, and owns the
 * connection to whichever one is selected. A repeating Cycle rebuilds the list whenever the DLL's
 * device count changes. It lists external wheels first and then, when allowInternal is set,
 * camera-integrated ones, and keeps the saved choice in the list even when that device is absent.
 * The connect/disconnect toggle runs OnConnect and OnDisconnect, which put a concrete wheel into,
 * or clear, the single FilterWheelHolder exposed as FilterWheel. Connecting copies the selection
 * into savedDevice, which is persisted and restored as the starting selection.
 */
using System;
using System.Linq;
using System.IO;
using Ixsalin.Core;
using ArtemisDLL.NET;

namespace Ixsalin.Image
{
    /// <summary/>
    public class DeviceManagerFilterWheel : ArrayBase<IDevice, Device>, IDeviceManagerFilterWheel
    {
        /// <summary>
        /// When true, every change of SelectedDevice disconnects and reconnects through
        /// OnConnectOnChange.
        /// </summary>
        private bool connectOnChange;
        /// <summary>
        /// Gates only whether Cycle lists filter wheels built into cameras; OnConnect picks the
        /// internal search path from the device name alone, whatever this flag says.
        /// </summary>
        private bool allowInternal;
        private ITimingHelper timing;
        private IArtemisDLL dll;
        /// <summary/>
        public DeviceManagerFilterWheel(ITimingHelper timing, string settingsDir, IArtemisDLL dll, bool connectOnChange = false, bool allowInternal = false)
            : base(timing)
        {
            this.timing = timing;
            this.dll = dll;
            this.connectOnChange = connectOnChange;
            this.allowInternal = allowInternal;
            // Starts at -1 so that the first real count reported by the DLL differs from it and
            // triggers the first rebuild in Cycle.
            this.refreshDeviceCount = -1;
            this.filterWheel = new FilterWheelHolder(null);
            this.emptyDevice = new Device(string.Empty, "None", true);
            // savedDevice is the persisted selection: it is registered with the save file below
            // and overwritten by OnConnect, while emptyDevice stays the fixed "None" entry.
            this.savedDevice = new Device(string.Empty, "None", true);
            this.ConnectDisconnectToggle = new SmartToggle(this.OnConnect, "Connect", this.OnDisconnect, "Disconnect");

            this.AddSaveFile(this.savedDevice, Path.Combine(settingsDir, "DeviceManagerFilterWheel.txt"), true);
            this.AddRepeat(this.Cycle, "DeviceManagerFilterWheel");
            this.SelectedDevice = new SmartHandler<IDevice>(this.emptyDevice);
            // Starts on the restored saved device, so the previous choice is selected before Cycle
            // has listed any hardware.
            this.SelectedDevice.Value = this.savedDevice;
            if (connectOnChange)
            {
                this.AddListen(this.SelectedDevice, this.OnConnectOnChange, false);
            }
        }

        /// <inheritdoc/>
        protected override void DoShutdown()
        {
            base.DoShutdown();
            // Disconnecting after the base shutdown switches the wheel's connection off and
            // empties the holder when the manager stops.
            this.OnDisconnect();
        }

        private int refreshDeviceCount;
        private Device emptyDevice;
        private Device savedDevice;
        private void Cycle()
        {
            var newCount = this.dll.RefreshDevicesCount();
            // The list is rebuilt only when the DLL's device count differs from the last one seen;
            // an unchanged count leaves both the list and the selection untouched.
            if (this.refreshDeviceCount == newCount)
            {
                return;
            }
            this.refreshDeviceCount = newCount;
            this.Clear(false);
            //always add empty device
            this.Add(this.emptyDevice, false);


            Device previousSavedDevice = null;
            if (!this.savedDevice.IsTheSameAs(this.emptyDevice))
            {
                //added so it wont flicker out if device fails
                this.savedDevice.IsPresent = false;
                // The saved device is re-added as a copy flagged not present. The scans below set
                // it to present when the same serial and name turn up, instead of adding a second
                // entry for that device.
                previousSavedDevice = this.Add(new Device(this.savedDevice.Serial, this.savedDevice.Name, false), true);
            }
            
            //external first
            int idx = -1;
            do
            {
                idx++;
                if (!this.dll.EFWIsPresent(idx))
                {
                    break;
                }
                if (!this.dll.EFWIsPresent(idx))
                {
                    break;
                }
                IntPtr device = this.dll.EFWConnect(idx);
                ArtemisExternalFilterWheelType type;
                string serial;
                bool gotDetails = this.dll.EFWGetDetails(device, out type, out serial);
                // Each external wheel is opened only long enough to read its type and serial, then
                // closed again; a wheel whose details can't be read is left out of the list.
                this.dll.EFWDisconnect(device);
                if (gotDetails)
                {
                    // Names come from GetFilterWheelName, so they match the names that OnConnect
                    // compares against.
                    var name = GetFilterWheelName(type);
                    //check against saved
                    if (previousSavedDevice != null && previousSavedDevice.IsTheSameAs(serial, name))
                    {
                        previousSavedDevice.IsPresent = true;
                    }
                    else
                    {
                        this.Add(new Device(serial, name), false);
                    }
                }
            } while (true);

            //then internal ones as well if allowed
            if (this.allowInternal)
            {
                idx = -1;
                do
                {
                    idx++;
                    if (!this.dll.DevicePresent(idx))
                    {
                        break;
                    }
                    // Only cameras that report a built-in wheel and return both a name and a
                    // serial become entries.
                    if (this.dll.DeviceIsCamera(idx))
                    {
                        if (this.dll.DeviceHasFilterWheel(idx))
                        {
                            string name;
                            if (this.dll.DeviceName(idx, out name))
                            {
                                string serial;

                                if (this.dll.DeviceSerial(idx, out serial))
                                {

                                    //check against saved
                                    if (previousSavedDevice != null && previousSavedDevice.IsTheSameAs(serial, name))
                                    {
                                        previousSavedDevice.IsPresent = true;
                                    }
                                    else
                                    {
                                        this.Add(new Device(serial, name), false);
                                    }
                                }
                            }
                        }
                    }
                } while (true);
            }

            //now reselect the current device from the refreshed list
            var current = this.SelectedDevice.Value;
            var count = this.Count;
            for (int loop = 0; loop < count; loop++)
            {
                // The rebuilt list holds fresh Device objects, so the selection is re-pointed to
                // the entry with the same serial and name; if none matches, SelectedDevice keeps
                // its old object.
                if (this.SimpleArray[loop].IsTheSameAs(current.Serial, current.Name))
                {
                    this.SelectedDevice.Value = this.SimpleArray[loop];
                    break;
                }
            }

            this.FireUpdated();
        }

        private void OnConnect()
        {
            if (this.SelectedDevice.Value == null)
            {
                return;
            }

            // The selection is saved before the empty check, so connecting while "None" is
            // selected also persists "None".
            this.savedDevice.SetFrom(this.SelectedDevice.Value);


            if (this.emptyDevice.IsTheSameAs(this.SelectedDevice.Value))
            {
                return;
            }

            string name;
            string serial;
            // Any name other than EFW1, EFW2 or EFW2/3 is treated as a camera-integrated wheel and
            // searched by camera index, matching the name first and then the serial.
            if (this.IsInternalFW(this.SelectedDevice.Value.Name))
            {
                int idx = -1;
                do
                {
                    idx++;
                    if (!this.dll.DevicePresent(idx))
                    {
                        break;
                    }
                    if (this.dll.DeviceIsCamera(idx))
                    {
                        if (this.dll.DeviceHasFilterWheel(idx))
                        {
                            if (this.dll.DeviceName(idx, out name))
                            {
                                if (name == this.SelectedDevice.Value.Name)
                                {
                                    if (this.dll.DeviceSerial(idx, out serial))
                                    {
                                        if (serial == this.SelectedDevice.Value.Serial)
                                        {
                                            // The camera handle from Connect is handed to the
                                            // InternalFilterWheel and left open.
                                            IntPtr device = this.dll.Connect(idx);
                                            var internalFW = new InternalFilterWheel(this.timing, this.dll);
                                            internalFW.Set(device, name, serial, true, true);
                                            this.filterWheel.Set(internalFW);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                } while (true);
            }
            else
            {
                int idx = -1;
                do
                {
                    idx++;
                    if (!this.dll.EFWIsPresent(idx))
                    {
                        break;
                    }
                    // A non-matching external wheel is closed again before the next index; the
                    // matching handle is passed to ExternalFilterWheel without being disconnected.
                    IntPtr device = this.dll.EFWConnect(idx);
                    ArtemisExternalFilterWheelType type;
                    string currSerial;
                    if (this.dll.EFWGetDetails(device, out type, out currSerial))
                    {
                        var currentName = GetFilterWheelName(type);
                        if (this.SelectedDevice.Value.IsTheSameAs(currSerial, currentName))
                        {
                            this.filterWheel.Set(new ExternalFilterWheel(this.timing, this.dll, device, true));
                            return;

                        }
                    }
                    this.dll.EFWDisconnect(device);
                } while (true);
            }
            // Reached when no present device matches the selection; the holder then gets the empty
            // wheel instead of keeping an earlier one.
            this.filterWheel.Set(FilterWheelEmpty.Empty);
        }

        private void OnDisconnect()
        {
            // The current wheel's connection is switched off before the holder is cleared, while
            // that wheel is still reachable through the holder.
            this.filterWheel.Connection.ConnectToggle.DoOff();
            this.filterWheel.Clear();
        }

        private void OnConnectOnChange()
        {
            // Disconnecting first releases the old wheel before the newly selected one is opened.
            this.OnDisconnect();
            this.OnConnect();
        }

        private bool IsInternalFW(string name)
        {
            if (name == "EFW1" || name == "EFW2" || name == "EFW2/3")
            {
                return false;
            }
            return true;
        }

        /// <summary/>
        public static string GetFilterWheelName(ArtemisExternalFilterWheelType type)
        {
            // EFW2 maps to "EFW2/3"; every other type uses its enum name, so EFW1 gives "EFW1".
            if (type == ArtemisExternalFilterWheelType.EFW2)
            {
                return "EFW2/3";
            }
            return type.ToString();
        }

        /// <inheritdoc/>
        public ISmartToggle ConnectDisconnectToggle
        {
            get;
            private set;
        }
        /// <inheritdoc/>
        public ISetableSmartHandler<IDevice> SelectedDevice
        {
            get;
            private set;
        }

        /// <inheritdoc/>
        public IFilterWheel FilterWheel
        {
            get
            {
                return this.filterWheel;
            }
        }

        /// <summary>
        /// Assigned once in the constructor; only its content is swapped, so references obtained
        /// from FilterWheel keep pointing at the current wheel.
        /// </summary>
        private FilterWheelHolder filterWheel;

    }
}
