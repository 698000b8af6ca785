/*
 * Drives a USB filter wheel through a link object chosen at construction, and keeps named filter
 * configurations for it. Callers set Connected and Position on their own thread. Those setters
 * only open the link, read status and queue a move. A background worker polls every 400 ms, sends
 * any queued move, refreshes the shared wheelState and raises Changed when that state differs from
 * its snapshot. Both usbLink and wheelState serve as lock objects for this sharing. On each
 * connect, configurations are reloaded from an XML file in application data, and the one whose
 * filter count matches the wheel becomes current, supplying Names and FocusOffsets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Ixsalin.Efw.Driver
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class FilterWheelBase : IXmlSerializable
    {
        /// <summary>
        /// Named configurations. The list is replaced wholesale when XML is loaded and stays empty
        /// until a connect or AddConfiguration fills it.
        /// </summary>
        private List<FilterWheelConfiguration> configurations;
        /// <summary>
        /// Index into configurations. It starts at 0 even while the list is empty, so
        /// CurrentConfiguration throws until a configuration exists.
        /// </summary>
        private int currentConfigurationIndex;
        /// <summary>
        /// Written by the Connected setter on the caller's thread and read by the worker loop;
        /// volatile so the loop sees the latest value without a lock.
        /// </summary>
        private volatile bool tryToConnect;
        private IFilterWheelLink usbLink;
        BackgroundWorker backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Shared between caller threads and the worker; every access to its fields in this class
        /// happens under lock(wheelState).
        /// </summary>
        FilterWheelState wheelState = new FilterWheelState();
        /// <summary>
        /// When true, only EFW2 units are enumerated; otherwise both EFW1 and EFW2 units are
        /// offered.
        /// </summary>
        private bool selectEfw2Only = true;

        /// <summary>
        /// Selection runs first and may show a modal chooser. The worker starts last; its loop
        /// never exits and does nothing until usbLink is set.
        /// </summary>
        public FilterWheelBase(bool selectEfw2Only)
        {
            this.selectEfw2Only = selectEfw2Only;
            // Runs before configurations is created, which is safe because selection touches only
            // usbLink.
            SelectFilterwheel();
            configurations = new List<FilterWheelConfiguration>();
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.RunWorkerAsync();
        }

        public FilterWheelBase() : this(true)
        {
        }

        private bool SelectFilterwheel()
        {
            if (selectEfw2Only)
            {
                return SelectFilterwheelEFW2Only();
            }
            return SelectFilterwheelAny();
        }

        /// <summary>
        /// Picks a link across both types. More than one unit in total shows a chooser, so one EFW1
        /// plus one EFW2 counts as two. Exactly one unit is taken without asking, and none leaves
        /// usbLink null. Returns whether a link was set.
        /// </summary>
        private bool SelectFilterwheelAny()
        {
            List<string> efw1Units = FilterWheelLinkEFW1.SerialNumbers;
            List<string> efw2Units = FilterWheelLinkEFW2.SerialNumbers;
            if (efw1Units.Count + efw2Units.Count > 1)
            {
                FilterWheelChooser dlg = new FilterWheelChooser(efw1Units, efw2Units);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string serialNumber = dlg.SerialNumber;
                    // Any type string other than EFW1 is treated as EFW2.
                    if (dlg.FilterWheelType == "EFW1")
                    {
                        usbLink = new FilterWheelLinkEFW1(serialNumber);
                    }
                    else
                    {
                        usbLink = new FilterWheelLinkEFW2(serialNumber);
                    }
                }
                else
                {
                    // Cancelling the chooser leaves no link, so a following connect attempt throws
                    // NotConnectedException.
                    MessageBox.Show("No filter wheel selected");
                    usbLink = null;
                }
            }
            else if (efw1Units.Count == 1)
            {
                usbLink = new FilterWheelLinkEFW1(efw1Units[0]);
            }
            else if (efw2Units.Count == 1)
            {
                usbLink = new FilterWheelLinkEFW2(efw2Units[0]);
            }
            else
            {
                usbLink = null;
            }

            return usbLink != null;
        }
        /// <summary>
        /// Same rules as SelectFilterwheelAny, but only EFW2 units are counted.
        /// </summary>
        private bool SelectFilterwheelEFW2Only()
        {
            List<string> efw2Units = FilterWheelLinkEFW2.SerialNumbers;
            if (efw2Units.Count > 1)
            {
                FilterWheelChooser dlg = new FilterWheelChooser(efw2Units);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string serialNumber = dlg.SerialNumber;
                    usbLink = new FilterWheelLinkEFW2(serialNumber);
                }
                else
                {
                    MessageBox.Show("No filter wheel selected");
                    usbLink = null;
                }
            }
            else if (efw2Units.Count == 1)
            {
                usbLink = new FilterWheelLinkEFW2(efw2Units[0]);
            }
            else
            {
                usbLink = null;
            }

            return usbLink != null;
        }

        EventHandler changed;

        public event EventHandler Changed
        {
            // Accessors are synchronized on the instance, so handlers added or removed from
            // several threads are not lost.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                changed += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                changed -= value;
            }
        }

        /// <summary>
        /// Called from the worker thread. Handlers whose target implements ISynchronizeInvoke, such
        /// as a form, are posted with BeginInvoke and run later on that target's thread. All others
        /// run synchronously on the worker thread through DynamicInvoke, so a slow handler delays
        /// the next poll.
        /// </summary>
        protected void OnChanged()
        {
            if (changed == null) return;
            // The invocation list is a fixed array, so handlers added during this round are not
            // called until the next one.
            Delegate[] items = changed.GetInvocationList();
            if (items == null)
            {
                return;
            }
            ISynchronizeInvoke sync;
            foreach (Delegate item in items)
            {
                sync = item.Target as ISynchronizeInvoke;
                if (sync == null)
                {
                    item.DynamicInvoke(this, EventArgs.Empty);
                }
                else
                {
                    sync.BeginInvoke(item, new object[] { this, EventArgs.Empty });
                }
            }
        }

        /// <summary>
        /// Polling loop. Each pass snapshots wheelState. When tryToConnect is set, it reopens the
        /// link if needed, reads status and sends any queued move, and any failure closes the link.
        /// connected is then set to the outcome, which is false whenever tryToConnect is clear, and
        /// Changed is raised if the state differs from the snapshot.
        /// </summary>
        void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                if (usbLink != null)
                {
                    FilterWheelState copy;
                    lock (wheelState)
                    {
                        // The copy is taken before any update so StateChanged can compare this
                        // pass's result against it.
                        copy = wheelState.Copy();
                    }
                    bool processOk = false;
                    if (tryToConnect)
                    {
                        // see if device still responds correctly to probes
                        lock (usbLink)
                        {
                            if (!usbLink.Open)
                            {
                                usbLink.Open = true;
                            }
                            // Opening reports failure only through the Open flag, so success is
                            // read back from it.
                            processOk = usbLink.Open;
                        }
                        if (processOk)
                        {
                            processOk = UpdateStatus();
                        }

                        if (processOk)
                        {
                            lock (wheelState)
                            {
                                // A move queued by the Position setter. The pending flag clears
                                // only after the goto command is accepted; after a failed send the
                                // link is closed, and the move is retried on a later pass once it
                                // reopens.
                                if (wheelState.filterPositionCommandPending)
                                {
                                    FilterWheelState.ControllerStates controllerSnapshot = wheelState.controllerState;
                                    // The state stays Undefined until a later status read reports
                                    // the wheel not moving.
                                    wheelState.controllerState = FilterWheelState.ControllerStates.Undefined;
                                    {
                                        lock (usbLink)
                                        {
                                            // wheelState stays locked while the link lock is taken
                                            // here, so no caller can change the queued target
                                            // during the send.
                                            if (usbLink.SendGotoCommand((byte)wheelState.filterPositionCommand))
                                            {
                                                wheelState.filterPositionCommandPending = false;
                                            }
                                            else
                                            {
                                                processOk = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (!processOk)
                        {
                            lock (usbLink)
                            {
                                // Closing after any failure makes the next pass reopen and
                                // re-probe the device.
                                usbLink.Close();
                            }
                        }
                    }
                    bool notifyChanged = false;
                    lock (wheelState)
                    {
                        // connected reflects only this pass's outcome, not earlier ones.
                        wheelState.connected = processOk;
                        notifyChanged = wheelState.StateChanged(copy);
                    }
                    if (notifyChanged)
                    {
                        OnChanged();
                    }
                }
                // do not send too frequently or.....
                Thread.Sleep(400);
            }
        }

        /// <summary>
        /// Uses USB link to get current state, saves it to wheelState field
        /// </summary>
        /// <returns></returns>
        private bool UpdateStatus()
        {
            if (usbLink == null) return false;
            bool ok;
            short position;
            short count;
            bool notMoving;
            FilterWheelState.ControllerStates prevControllerState;
            // The device query runs under the link lock and the results are stored under the state
            // lock afterwards, so the two locks are not held together here.
            lock (usbLink)
            {
                ok = usbLink.GetStatus(out count, out position, out notMoving);
            }
            // On a failed query, wheelState is left unchanged.
            if (ok)
            {
                lock (wheelState)
                {
                    wheelState.filterCount = count;
                    wheelState.filterPosition = position;
                    prevControllerState = wheelState.controllerState;
                    // Undefined covers moving or unknown; only a not-moving report gives Stopped.
                    wheelState.controllerState = notMoving ? FilterWheelState.ControllerStates.Stopped : FilterWheelState.ControllerStates.Undefined;
                }
            }
            return ok;
        }

        /// <inheritdoc/>
        public bool Connected
        {
            get
            {
                if (usbLink == null)
                {
                    return false;
                }
                lock (usbLink)
                {
                    return usbLink.Open;
                }
            }
            // Connecting with no link first runs selection, which can show the chooser. A failed
            // selection, or an open that does not stick, throws NotConnectedException.
            // Disconnecting with no link does nothing. After a successful open, status is read and
            // configurations are reloaded silently from file; the last one whose count matches the
            // wheel becomes current, e.g. counts 7,5,5 with a 5-slot wheel pick index 2.
            set
            {
                tryToConnect = value; //NOTE - Changing value doesn't immediately affect vars seen by other functions - they are accessed on the backgroundlisner thread
                if ((usbLink != null) ||
                    (tryToConnect && SelectFilterwheel()))
                {
                    lock (usbLink)
                    {
                        usbLink.Open = value;
                        // Open is read back after setting it, because the link signals a failed
                        // open only through that flag.
                        if (value && !usbLink.Open)
                        {
                            throw new NotConnectedException("Unable to communicate with Ixsalin filter wheel: is it installed, connected and switched on?");
                        }
                    }
                }
                else if (value)
                {
                    throw new NotConnectedException("Unable to communicate with Ixsalin filter wheel: is it installed, connected and switched on?");
                }
                if (usbLink != null)
                {
                    if (usbLink.Open)
                    {
                        UpdateStatus();
                    }

                    lock (wheelState)
                    {
                        if (usbLink.Open)
                        {
                            // Load failures are ignored here and the previous list is kept, which
                            // is empty before the first successful load.
                            LoadConfigurations(true);
                            currentConfigurationIndex = -1;
                            // The loop does not break, so the last match wins.
                            for (int i = 0; i < configurations.Count; i++)
                            {
                                if (configurations[i].Count == wheelState.filterCount)
                                {
                                    currentConfigurationIndex = i;
                                }
                            }
                            // make up a config of the right length if excessively rude client has added or deleted configs X-| 
                            if (currentConfigurationIndex == -1)
                            {
                                // AddConfiguration also makes the new entry current, e.g. Default5
                                // for a five-slot wheel. A filterCount below 1 makes the
                                // configuration constructor throw.
                                AddConfiguration(wheelState.filterCount, "Default" + wheelState.filterCount.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <inheritdoc/>
        public short Position
        {
            get
            {
                lock (wheelState)
                {
                    if (wheelState.FilterPositionValid)
                    {
                        return wheelState.filterPosition;
                    }
                    return -1;//nobody should rely on this value unless FilterPositionValid is true - use of -1 for invalid is just belts and braces in case of poor quality clients
                }
            }
            // Only queues the move; the worker sends it on its next pass, up to about 400 ms
            // later, so reading Position right away can still return the old slot. The valid range
            // is 0 to filterCount-1, e.g. 0 to 4 for five filters. A second set before the send
            // overwrites the queued target.
            set
            {
                lock (wheelState)
                {
                    if (value < 0 || value > wheelState.filterCount - 1)
                    {
                        throw new InvalidValueException("Invalid value " + value.ToString() + ", position must be between 0 and the number of filters-1");
                    }
                    wheelState.filterPositionCommand = value;
                    wheelState.filterPositionCommandPending = true;
                }
            }
        }


        /// <inheritdoc/>

        public int[] FocusOffsets
        {
            // Returns the current configuration's own array, not a copy, so element changes alter
            // the stored configuration. Throws if currentConfigurationIndex does not index an
            // existing configuration.
            get
            {
                return CurrentConfiguration.FocusOffsets;
            }
        }

        /// <inheritdoc/>
        public string[] Names
        {
            get
            {
                // Same sharing and index rule as FocusOffsets.
                return CurrentConfiguration.FilterNames;
            }
        }

        /// <inheritdoc/>
        public void SetupDialog()
        {
            SetupDialog(false);
        }

        public string Version
        {
            get
            {
                // Reports the version of the assembly that contains this code.
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }


        public void SetupDialogStandalone()
        {
            SetupDialog(true);
        }

        private void SetupDialog(bool standalone)
        {
            // The form is given this instance and shown modally.
            SetupDialogForm configForm = new SetupDialogForm(this);
            configForm.Standalone = standalone;//only allows save and load buttons in configure dialog when standalone

            configForm.ShowDialog();
        }


        #region Configurations
        //Configurations allow wheels which contain less filters than the maximum number to be correctly described with their true filter names and set Ascom Names array to the correct count of filters. 
        //They also allow storing a list of focus offsets to be proses available by ASCOM   
        //This could be extended to allow emulation of wheels that don't comform to standard protocols by providing filter properties like step positions etc.

        public void AddConfiguration(int filterCount, string configName)
        {
            AddConfiguration(new FilterWheelConfiguration(filterCount, configName));
        }

        /// <exception cref="System.ArgumentException">if configuarion name is not unique</exception>
        public void AddConfiguration(FilterWheelConfiguration configuration)
        {
            if (!ValidConfigurationName(configuration.ConfigurationName, true))
            {
                throw new ArgumentException("Configuration names must be unique");
            }
            configurations.Add(configuration);// +could+ replace if configName exists
            CurrentConfigurationIndex = configurations.Count - 1;
        }
        internal FilterWheelConfiguration CurrentConfiguration
        {
            // Indexes configurations directly, so an index of -1 or past the end throws
            // ArgumentOutOfRangeException.
            get { return configurations[currentConfigurationIndex]; }
        }
        public List<string> ConfigurationNames
        {
            get
            {
                // A new list is built on each call, in configuration order.
                List<string> names = new List<string>();
                foreach (FilterWheelConfiguration config in configurations)
                {
                    names.Add(config.ConfigurationName);
                }
                return names;
            }
        }

        /// <exception cref="System.ArgumentException">if configuarion name is not unique</exception>
        internal void SetCurrentConfiguration(FilterWheelConfiguration edited)
        {
            // Replaces the current entry. It may keep its own name, but a name held by any other
            // configuration is rejected.
            if (!ValidConfigurationName(edited.ConfigurationName, false))
            {
                throw new ArgumentException("Configuration names must be unique");
            }
            configurations[currentConfigurationIndex] = edited;
        }

        /// <exception cref="System.ArgumentOutOfRangeException">if index  out of range</exception>
        public int CurrentConfigurationIndex
        {
            get
            {
                return currentConfigurationIndex;
            }
            set
            {
                // The range is checked against the current list length, so configurations must be
                // loaded or added before this is set.
                if (value < 0 || value >= configurations.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }

                if (value != currentConfigurationIndex)
                {
                    currentConfigurationIndex = value;
                }
            }
        }
        #endregion

        #region xml save and load

        public void WriteXml(XmlWriter writer)
        {
            // Writes the list inside a Configurations element, followed by
            // CurrentConfigurationIndex; ReadXmlContent expects this order.
            writer.WriteStartElement("Configurations");
            XmlSerializer s = new XmlSerializer(typeof(List<FilterWheelConfiguration>));
            s.Serialize(writer, configurations);
            writer.WriteEndElement();
            writer.WriteElementString("CurrentConfigurationIndex", currentConfigurationIndex.ToString());

        }


        public void ReadXml(XmlReader reader)
        {
            // Skips to the FilterWheelBase element and past its start tag, reads the content, then
            // consumes the closing tag.
            reader.ReadToDescendant("FilterWheelBase");
            reader.Read();
            ReadXmlContent(reader);
            reader.ReadEndElement();
        }

        public void ReadXmlContent(XmlReader reader)
        {
            reader.ReadToDescendant("Configurations");
            reader.Read();
            XmlSerializer s = new XmlSerializer(typeof(List<FilterWheelConfiguration>));
            // Replaces configurations wholesale with the deserialized list. The index read
            // afterwards is taken as stored.
            configurations = (List<FilterWheelConfiguration>)s.Deserialize(reader);
            reader.ReadEndElement();
            reader.ReadToFollowing("CurrentConfigurationIndex");
            currentConfigurationIndex = reader.ReadElementContentAsInt();
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        static string ConfigFileName
        {
            get
            {
                // Creates the Ixsalin folder under the user's roaming application data when it is
                // missing, so reading this path has that side effect.
                string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string ixsalinPath = System.IO.Path.Combine(appDataPath, "Ixsalin");
                if (!System.IO.Directory.Exists(ixsalinPath))
                {
                    System.IO.Directory.CreateDirectory(ixsalinPath);
                }
                return System.IO.Path.Combine(ixsalinPath, "FilterwheelData.xml");
            }
        }

        public void SaveConfigurations()
        {
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                using (XmlWriter writer = XmlWriter.Create(ConfigFileName, settings))
                {
                    // Because this type implements IXmlSerializable, XmlSerializer writes a
                    // FilterWheelBase root element and calls WriteXml for its content, which
                    // ReadXmlContent later finds.
                    XmlSerializer x = new XmlSerializer(typeof(FilterWheelBase));
                    x.Serialize(writer, this);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Unable to save configuration: {0}", ex.Message));
            }
        }

        public void LoadConfigurations(bool silent)
        {
            // A missing or unreadable file leaves the current configurations in place; silent
            // suppresses the message box.
            try
            {
                using (XmlReader reader = XmlReader.Create(ConfigFileName))
                {
                    ReadXmlContent(reader);
                }
            }
            catch (Exception ex)
            {
                if (!silent)
                {
                    MessageBox.Show(string.Format("Unable to load configuration: {0}", ex.Message));
                }
            }
        }
        private void ConstrainConfigurations(int filterCount)
        {
            // Keeps only configurations whose count equals filterCount, e.g. counts 5,7,5 with 5
            // keep two. currentConfigurationIndex is left unchanged.
            List<FilterWheelConfiguration> preserve = new List<FilterWheelConfiguration>();
            foreach (FilterWheelConfiguration config in configurations)
            {
                if (config.Count == filterCount)
                {
                    preserve.Add(config);
                }
            }
            configurations = preserve;
        }
        /// <summary>
        /// Helper to check configName is unique. If checking an edited config pass newconfig false
        /// </summary>
        /// <param name="name"></param>
        /// <param name="newConfiguration"></param>
        /// <returns></returns>
        public bool ValidConfigurationName(string name, bool newConfiguration)
        {
            List<string> names = new List<string>();
            foreach (FilterWheelConfiguration config in configurations)
            {
                names.Add(config.ConfigurationName);
            }
            // IndexOf finds only the first match. A new name must be absent. When editing, the
            // name may match only the current configuration: with names A,B and current index 1,
            // keeping B passes but renaming to A fails.
            int found = names.IndexOf(name);
            if (found < 0)
            {
                return true;
            }
            if (!newConfiguration && found == currentConfigurationIndex)
            {
                return true;
            }
            return false;
        }
        #endregion

    }
    /// <summary>
    /// A configuration name plus parallel arrays of filter names and focus offsets, one slot per
    /// filter. AdjustCount keeps the two arrays the same length, but the array setters replace each
    /// one independently.
    /// </summary>
    public class FilterWheelConfiguration
    {
        private string configurationName;
        private string[] filterNames = new string[] { };
        private int[] focusOffsets = new int[] { };

        /// <exception cref="System.ArgumentOutOfRangeException">if filtercount <1</exception>>
        public FilterWheelConfiguration(int filterCount, string configName)
        {
            if (filterCount < 1)
            {
                throw new ArgumentOutOfRangeException();
            }
            configurationName = configName;
            // Fills every slot with a default name and a zero offset.
            AdjustCount(filterCount);
        }
        /// <summary>
        /// Leaves both arrays empty, so Count is 0. XmlSerializer needs this public parameterless
        /// constructor and fills the properties afterwards.
        /// </summary>
        public FilterWheelConfiguration()
        {
        }
        public FilterWheelConfiguration Copy()
        {
            // Copies Count entries from each array into new arrays, so the copy can be edited
            // without touching this one. It relies on focusOffsets being at least as long as
            // filterNames.
            FilterWheelConfiguration copy = new FilterWheelConfiguration();
            int count = Count;
            copy.filterNames = new string[count];
            Array.Copy(filterNames, copy.filterNames, count);
            copy.focusOffsets = new int[count];
            Array.Copy(focusOffsets, copy.focusOffsets, count);
            copy.configurationName = configurationName;
            return copy;
        }
        public int Count
        {
            get
            {
                // Count follows the names array only.
                return filterNames.Length;
            }
        }
        public void AdjustCount(int newCount)
        {
            // Shrinking truncates both arrays. Growing labels the new slots one-based with a zero
            // offset, e.g. going from 3 to 5 adds Filter 4 and Filter 5.
            int oldCount = filterNames.Length;
            Array.Resize(ref filterNames, newCount);
            Array.Resize(ref focusOffsets, newCount);
            for (int i = oldCount; i < newCount; i++)
            {
                filterNames[i] = "Filter " + (i + 1).ToString();
                focusOffsets[i] = 0;
            }
        }
        public string ConfigurationName
        {
            get
            {
                return configurationName;
            }
            set
            {
                configurationName = value;
            }
        }
        public string FilterName(int filterIndex)
        {
            return filterNames[filterIndex];
        }
        public void set_FilterName(int filterIndex, string name)
        {
            filterNames[filterIndex] = name;
        }
        public string[] FilterNames
        {
            get
            {
                // Returns the stored array itself, not a copy.
                return filterNames;
            }
            set
            {
                filterNames = value;
            }
        }
        public long FocusOffset(int filterIndex)
        {
            // Widens the stored int offset to long.
            return focusOffsets[filterIndex];
        }
        public void set_FocusOffset(int filterIndex, int offset)
        {
            focusOffsets[filterIndex] = offset;
        }
        public int[] FocusOffsets
        {
            get
            {
                return focusOffsets;
            }
            set
            {
                focusOffsets = value;
            }


        }
    }
}
