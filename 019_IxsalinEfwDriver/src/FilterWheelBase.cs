/*
 * Drives an Ixsalin filter wheel over a USB link and keeps named filter configurations for it. The
 * constructor picks a wheel, possibly through a chooser dialog, and starts a background loop.
 * Every 400 ms, while a connection is wanted, that loop opens the link, reads status into a shared
 * FilterWheelState and sends any pending goto command. It raises Changed when the new state
 * differs from its snapshot. Callers on other threads only write requests into that state
 * (Position, Connected) or read it, each under a lock on the state object. Configurations are kept
 * per filter count and are saved to and loaded from an XML file through the IXmlSerializable
 * members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Windows.Forms;


namespace Ixsalin.Efw.Driver
{
/// <summary>
/// Implements IXmlSerializable so that XmlSerializer, when called from SaveConfigurations, writes
/// only the configuration list and the current index, not the device state.
/// </summary>
[System.Runtime.InteropServices.ComVisibleAttribute(false)]
public class FilterWheelBase : IXmlSerializable
    {
        private static string diagnosticsBuffer;

        /// <summary>
        /// Configurations for every known wheel size; the Connected setter selects an entry only if
        /// its Count matches the filter count the wheel reports.
        /// </summary>
        List<FilterWheelConfiguration> configurations;

        /// <summary>
        /// Index into configurations used by CurrentConfiguration, FocusOffsets and Names. The
        /// Connected setter sets it to -1 while searching, then replaces it with a match or lets
        /// AddConfiguration set it.
        /// </summary>
        int currentConfigurationIndex;

        /// <summary>
        /// Null until a wheel is selected. It is also the lock object for every call on the link,
        /// so link traffic from the worker and from the property members never overlaps.
        /// </summary>
        IFilterWheelLink usbLink;
        
        public static void LogDiag(string str)
        {
        }

        /// <summary>
        /// Runs backgroundWorker_DoWork, the polling loop, for the lifetime of the object.
        /// </summary>
        BackgroundWorker backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Shared between the worker and the public properties; every read or write of its fields
        /// is done under lock(wheelState).
        /// </summary>
        FilterWheelState wheelState = new FilterWheelState();
        /// <summary>
        /// Written by the Connected setter on the caller's thread and read by the worker loop;
        /// volatile so the worker sees each new value.
        /// </summary>
        volatile bool tryToConnect = false;

        /// <summary>
        /// When true, only EFW2 serial numbers are enumerated during selection.
        /// </summary>
        bool selectEfw2Only = true;

        
        /// <summary>
        /// Selection runs before the worker starts, so the worker's first pass already sees
        /// usbLink. A failed selection is not fatal, because the Connected setter retries it.
        /// </summary>
        public FilterWheelBase(bool selectEfw2Only) 
        {
            this.selectEfw2Only = selectEfw2Only;

            if (SelectFilterwheel())
            {
                LogDiag("SelectFilterwheel succeeded");
            }
            else
            {
                LogDiag("SelectFilterwheel failed");
            }


            configurations = new List<FilterWheelConfiguration>();
            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            // The worker loops forever, but it only talks to the device once usbLink is set and
            // tryToConnect is true.
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Defaults to EFW2-only selection.
        /// </summary>
        public FilterWheelBase() : this(true)
        {
        }

        bool SelectFilterwheel()
        {
            if (selectEfw2Only)
                return SelectFilterwheelEFW2Only();

            return SelectFilterwheelAny();
                
        }

        /// <summary>
        /// If more than one wheel is found across both types, the user picks one; otherwise the
        /// single wheel found is used directly. Returns false when nothing was found or the dialog
        /// was not confirmed. Example: one EFW1 and one EFW2 give a total of 2, so the chooser is
        /// shown.
        /// </summary>
        bool SelectFilterwheelAny()
        {
            List<string> serialNumbersEFW1 = FilterWheelLinkEFW1.SerialNumbers;
            List<string> serialNumbersEFW2 = FilterWheelLinkEFW2.SerialNumbers;


            if (serialNumbersEFW1.Count + serialNumbersEFW2.Count > 1)
            {
                //then we must stop the user and ask which filter wheel he/she wants
                FilterWheelChooser chooser = new FilterWheelChooser(serialNumbersEFW1, serialNumbersEFW2);

                if (chooser.ShowDialog() == DialogResult.OK)
                {
                    string selectedSerialNumber = chooser.SerialNumber;
                    // The chooser derives the type from the text of the selected entry, and the
                    // link class is chosen to match it.
                    if (chooser.FilterWheelType == "EFW1") usbLink = new FilterWheelLinkEFW1(selectedSerialNumber);
                    else  usbLink = new FilterWheelLinkEFW2(selectedSerialNumber);
                }
                else
                {
                    MessageBox.Show("No filter wheel selected");
                    usbLink = null;
                }
            }
            else
            {
                if (serialNumbersEFW1.Count == 1) usbLink = new FilterWheelLinkEFW1(serialNumbersEFW1[0]);
                else if (serialNumbersEFW2.Count == 1) usbLink = new FilterWheelLinkEFW2(serialNumbersEFW2[0]);
                else usbLink = null;
            }

            return usbLink != null;

        }

        /// <summary>
        /// Same rules as SelectFilterwheelAny, restricted to EFW2 serial numbers: zero gives no
        /// link, one is used directly, more than one shows the chooser.
        /// </summary>
        bool SelectFilterwheelEFW2Only()
        {
            List<string> serialNumbersEFW2 = FilterWheelLinkEFW2.SerialNumbers;

            LogDiag(string.Format("serialNumbersEFW2.Count = {0}", serialNumbersEFW2.Count));

            if (serialNumbersEFW2.Count > 1)
            {
                //then we must stop the user and ask which filter wheel he/she wants
                FilterWheelChooser chooser = new FilterWheelChooser(serialNumbersEFW2);

                if (chooser.ShowDialog() == DialogResult.OK)
                {
                    string selectedSerialNumber = chooser.SerialNumber;
                    usbLink = new FilterWheelLinkEFW2(selectedSerialNumber);
                }
                else
                {
                    MessageBox.Show("No filter wheel selected");
                    usbLink = null;
                }
            }
            else
            {
                if (serialNumbersEFW2.Count == 1) usbLink = new FilterWheelLinkEFW2(serialNumbersEFW2[0]);
                else usbLink = null;
            }

            return usbLink != null;

        }

        public event EventHandler Changed;

        /// <summary>
        /// Each handler is called separately. A handler whose target implements ISynchronizeInvoke,
        /// such as a form or control, is queued onto that target's thread with BeginInvoke and is
        /// not waited for. Any other handler, including a static one with a null Target, runs
        /// synchronously on the calling thread, which is the background thread when called from the
        /// worker.
        /// </summary>
        protected void OnChanged()
        {
            if (Changed == null)
                return;

            Delegate[] invkList = Changed.GetInvocationList();
            if (null == invkList)
                return;

            foreach (Delegate dlg in invkList)
            {
                ISynchronizeInvoke target = dlg.Target as ISynchronizeInvoke;
                if (null == target)
                {
                    System.Diagnostics.Debug.WriteLine("Invoking synchronously");
                    dlg.DynamicInvoke(this, EventArgs.Empty);
                }
                else
                {
                    System.Diagnostics.Debug.WriteLine("Invoking asynchronously");
                    target.BeginInvoke(dlg, new object[] { this, EventArgs.Empty });
                }
            }
        }

        /// <summary>
        /// Each pass takes a snapshot of the state. If a connection is wanted, it then opens the
        /// link, refreshes status and sends a pending goto; on any failure it closes the link so
        /// the next pass reopens it. The connected flag is rewritten on every pass, so it becomes
        /// false whenever tryToConnect is false or a step failed.
        /// </summary>
        void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                if (usbLink != null)
                {
                    FilterWheelState prevState;
                    lock (wheelState)
                    {
                        // The snapshot is taken before any update, so StateChanged can compare
                        // this pass against it.
                        prevState = wheelState.Copy();
                    }
                    bool success = false;
                    if (tryToConnect)
                    {
                        lock (usbLink)
                        {
                            if (!usbLink.Open)
                            {
                                usbLink.Open = true;
                            }
                            success = usbLink.Open;
                        }

                        if (success)
                            success = UpdateStatus();
                        if (success)
                        {
                            lock (wheelState)
                            {
                                // The goto is sent while holding the wheelState lock and then the
                                // usbLink lock, so the Position setter cannot change the command
                                // while it is being sent.
                                if (wheelState.filterPositionCommandPending)
                                {
                                    FilterWheelState.ControllerStates prevControllerState = wheelState.controllerState;
                                    // Marking the controller Undefined makes FilterPositionValid
                                    // false until a later status read reports Stopped, so Position
                                    // returns -1 while the wheel moves.
                                    wheelState.controllerState = FilterWheelState.ControllerStates.Undefined;
                                    if (wheelState.controllerState != prevControllerState)
                                        System.Diagnostics.Debug.WriteLine("UpdateStatus: wheelState.controllerState changed to " + wheelState.controllerState);

                                    lock (usbLink)
                                    {
                                        if (usbLink.SendGotoCommand((byte)wheelState.filterPositionCommand))
                                        {
                                            System.Diagnostics.Debug.WriteLine("backgroundWorker_DoWork: just issued goto command");
                                            // The pending flag is cleared only when the send
                                            // succeeds. On failure the command stays queued and is
                                            // sent again after the link is reopened.
                                            wheelState.filterPositionCommandPending = false;
                                        }
                                        else success = false;
                                    }
                                }
                            }
                        }
                        if (!success)
                        {
                            lock (usbLink)
                            {
                                usbLink.Close();
                            }
                            // try again next time around
                        }
                    }
                    bool changed;
                    lock (wheelState)
                    {
                        wheelState.connected = success;
                        // The comparison runs under the lock, but OnChanged is raised after the
                        // lock is released, so handlers can read properties that take the same
                        // lock.
                        changed = wheelState.StateChanged(prevState);
                    }
                    if (changed) OnChanged();
                }
                Thread.Sleep(400);
            }
        }

        /// <summary>
        /// Reads the filter count, position and stopped flag from the device and copies them into
        /// wheelState. Returns false if there is no link or the read fails, leaving the state
        /// untouched. Any status other than stopped is recorded as Undefined.
        /// </summary>
        bool UpdateStatus()
        {
            if (usbLink == null)
                return false;

            short filterCount;
            short filterPosition;
            bool filterWheelStopped;
            lock (usbLink)
            {
                if (!usbLink.GetStatus(out filterCount, out filterPosition, out filterWheelStopped))
                    return false;
            }

            lock (wheelState)
            {
                wheelState.filterCount = filterCount;
                wheelState.filterPosition = filterPosition;
                FilterWheelState.ControllerStates prevControllerState = wheelState.controllerState;
                wheelState.controllerState = filterWheelStopped ? FilterWheelState.ControllerStates.Stopped :
                    FilterWheelState.ControllerStates.Undefined;
                if (wheelState.controllerState != prevControllerState)
                    System.Diagnostics.Debug.WriteLine("UpdateStatus: wheelState.controllerState changed to " + wheelState.controllerState);
            }

            return true;
        }
         
        /// <summary>
        /// The getter reflects the link's Open flag, not wheelState.connected, so it can differ
        /// from what the worker last reported.
        /// </summary>
        public bool Connected 
        {
            get
            {
                if (usbLink == null) return false;
                lock (usbLink)
                {
                    return usbLink.Open;
                }
            }
            set
            {

                // Set first, so the worker starts or stops trying even if the steps below throw.
                tryToConnect = value;
                diagnosticsBuffer = string.Format("Filterwheel control assembly version {0}\n", Version);


                // need to select the filter wheel if the user sets us to connected
                if ((usbLink == null) && (!tryToConnect || !SelectFilterwheel()))
                {
                    // Without a link, disconnecting simply returns, while connecting first retries
                    // selection and throws only if no wheel is found.
                    if (tryToConnect)
                        throw new NotConnectedException("Unable to communicate with Ixsalin filter wheel: is it installed, connected and switched on?");
                    return;
                }
                LogDiag("((usbLink != null) || (tryToConnect && SelectFilterwheel()))");

                lock (usbLink)
                {
                    // Opening happens synchronously here, so a failure reaches the caller as an
                    // exception instead of only through the worker.
                    usbLink.Open = value;

                    if (value && !usbLink.Open)
                    {
                        LogDiag("(value && !usbLink.Open)");
                        throw new NotConnectedException("Unable to communicate with Ixsalin filter wheel: is it installed, connected and switched on?");
                    }
                }
                if (usbLink == null)
                {
                    LogDiag("(usbLink == null)");
                    return;
                }
                else
                {
                    LogDiag("(usbLink != null)");

                    if (usbLink.Open) UpdateStatus();

                    lock (wheelState)
                    {
                        if (usbLink.Open)
                        {
                            // Reloads the saved configurations silently, replacing the in-memory
                            // list if the file can be read.
                            LoadConfigurations(true);
                            currentConfigurationIndex = -1;
                            // The loop keeps the last configuration whose count matches the wheel.
                            // Example: counts [5, 7, 5] with a 5-filter wheel give index 2. If
                            // none match, a configuration named Default5 is added and made
                            // current.
                            for (int i = 0; i < configurations.Count; i++)
                            {
                                if (configurations[i].Count == wheelState.filterCount)
                                    currentConfigurationIndex = i;
                            }

                            if (currentConfigurationIndex == -1)
                                AddConfiguration(wheelState.filterCount, "Default" + wheelState.filterCount);
                        }
                        else
                        {
                            LogDiag("!(usbLink.Open)");
                        }
                    }
                }
            }
        }

        public short Position
        {
            get
            {
                // Returns -1 while disconnected, while a goto is pending, or while the controller
                // has not reported Stopped.
                lock (wheelState)
                {
                    if (wheelState.FilterPositionValid)
                    {
                        System.Diagnostics.Debug.WriteLine("Position::get: returning " + wheelState.filterPosition);
                        return wheelState.filterPosition;
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine("Position::get: returning -1");
                        return -1;
                    }
                }
            }
            set
            {
                lock (wheelState)
                {
                    System.Diagnostics.Debug.WriteLine("FilterWheelBase.Position being set to " + value);
                    // Valid range is 0 to filterCount-1, for example 0 to 4 on a 5-filter wheel;
                    // while filterCount is still 0, every value is rejected. The wheel does not
                    // move here; the worker sends the command on its next pass.
                    if ((value < 0) || (value > (wheelState.filterCount - 1)))
                        throw new InvalidValueException("Invalid value " + value + ", position must be between 0 and the number of filters-1");
                    wheelState.filterPositionCommand = value;
                    wheelState.filterPositionCommandPending = true;
                }
            }
        }

        public int[] FocusOffsets
        {
            get
            {
                // Returns the configuration's own array, so changes made through it alter the
                // stored configuration.
                return CurrentConfiguration.FocusOffsets;
            }
        }

        public string[] Names
        {
            get
            {
                return CurrentConfiguration.FilterNames;
            }
        }

        public void SetupDialog()
        {
            SetupDialog(false);
        }

        public string Version
        {
            get
            {
                // The executing assembly's version; the Connected setter also writes it into
                // diagnosticsBuffer.
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        public void SetupDialogStandalone()
        {
            SetupDialog(true);
        }

        /// <summary>
        /// Shows the setup form modally and passes this instance so the form can work on the
        /// configurations; the standalone flag is forwarded to the form.
        /// </summary>
        void SetupDialog(bool standalone)
        {
            SetupDialogForm SetupDialogForm = new SetupDialogForm(this);
            SetupDialogForm.Standalone = standalone;
            SetupDialogForm.ShowDialog();
        }

        public void AddConfiguration(int filterCount, string configName)
        {
            AddConfiguration(new FilterWheelConfiguration(filterCount, configName));
        }

        /// <summary>
        /// Names must be unique across all configurations; the new configuration is appended and
        /// becomes current.
        /// </summary>
        public void AddConfiguration(FilterWheelConfiguration configuration)
        {
            if (!ValidConfigurationName(configuration.ConfigurationName, true))
                throw new System.ArgumentException("Configuration names must be unique");

            configurations.Add(configuration);
            CurrentConfigurationIndex = configurations.Count - 1;
        }

        internal FilterWheelConfiguration CurrentConfiguration
        {
            get
            {
                // Requires a valid index, set by the Connected setter, AddConfiguration or a
                // loaded file; indexing with -1 or into an empty list throws.
                return configurations[currentConfigurationIndex];
            }
        }

        public List<string> ConfigurationNames
        {
            get
            {
                List<string> list = new List<string>();
                foreach (FilterWheelConfiguration config in configurations)
                {
                    list.Add(config.ConfigurationName);
                }
                return list;
            }
        }

        /// <summary>
        /// Replaces the current configuration in place. The edited copy may keep its own name but
        /// may not take another configuration's name.
        /// </summary>
        internal void SetCurrentConfiguration(FilterWheelConfiguration edited)
        {
            if (!ValidConfigurationName(edited.ConfigurationName, false))
                throw new System.ArgumentException("Configuration names must be unique");

            configurations[currentConfigurationIndex] = edited;
        }

        /// <summary>
        /// The setter accepts only 0 to Count-1, so it cannot select -1 or anything in an empty
        /// list.
        /// </summary>
        public int CurrentConfigurationIndex
        {
            get
            {
                return currentConfigurationIndex;
            }
            set
            {
                if ((value < 0) || (value >= configurations.Count))
                    throw new System.ArgumentOutOfRangeException();
                if (value != currentConfigurationIndex)
                {
                    currentConfigurationIndex = value;
                }
            }
        }

        // IXmlSerializable members
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Writes a Configurations element that wraps the serialized list, followed by a
            // CurrentConfigurationIndex element; ReadXmlContent expects exactly this layout.
            writer.WriteStartElement("Configurations");
            XmlSerializer ConfigurationsSerializer = new XmlSerializer(typeof(List<FilterWheelConfiguration>));
            ConfigurationsSerializer.Serialize(writer, configurations);
            writer.WriteEndElement();
            writer.WriteElementString("CurrentConfigurationIndex", currentConfigurationIndex.ToString());
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Moves to the FilterWheelBase element and steps past its start tag before reading the
            // content, then consumes its end tag.
            reader.ReadToDescendant("FilterWheelBase");
            reader.Read();
            ReadXmlContent(reader);
            System.Diagnostics.Debug.Assert(reader.NodeType == System.Xml.XmlNodeType.EndElement);
            System.Diagnostics.Debug.Assert(reader.Name == "FilterWheelBase");
            reader.ReadEndElement();
        }

        public void ReadXmlContent(System.Xml.XmlReader reader)
        {
            // Skips to the Configurations element and steps inside it, so the deserializer starts
            // on the inner list element. The list replaces the current one only after
            // deserialization returns.
            reader.ReadToDescendant("Configurations");
            reader.Read();
            XmlSerializer ConfigurationsSerializer = new XmlSerializer(typeof(List<FilterWheelConfiguration>));
            configurations = (List<FilterWheelConfiguration>)ConfigurationsSerializer.Deserialize(reader);
            reader.ReadEndElement();
            reader.ReadToFollowing("CurrentConfigurationIndex");
            currentConfigurationIndex = reader.ReadElementContentAsInt();
        }

        public XmlSchema GetSchema()
        {
            // Returns null, as IXmlSerializable implementations are expected to.
            return (null);
        }

        static string ConfigFileName
        {
            get
            {
                // Uses the user's application data folder. The Ixsalin subfolder is created each
                // time the path is requested and found missing, so callers need not create it.
                string commonApplicationDataDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                string ixsalinApplicationDataDir = System.IO.Path.Combine(commonApplicationDataDir, "Ixsalin");

                if (!System.IO.Directory.Exists(ixsalinApplicationDataDir))
                    System.IO.Directory.CreateDirectory(ixsalinApplicationDataDir);

                return System.IO.Path.Combine(ixsalinApplicationDataDir, "FilterwheelData.xml");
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
                    // Serializing this object goes through WriteXml and produces a FilterWheelBase
                    // root around the configuration content. Any error, including a failure to
                    // access the file, is shown in a message box and not rethrown.
                    XmlSerializer serializer = new XmlSerializer(typeof(FilterWheelBase));
                    serializer.Serialize(writer, this);
                }
            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Unable to save configuration: {0}", e.Message));
            }
        }

        public void LoadConfigurations(bool silent)
        {
            try
            {
                // Reads the saved file with ReadXmlContent, which searches from the start of the
                // document for Configurations and so skips the root element. No exception leaves
                // this method; silent suppresses the message box, as the Connected setter uses it.
                using (XmlReader reader = XmlReader.Create(ConfigFileName))
                {
                    ReadXmlContent(reader);
                }
            }
            catch (System.Exception e)
            {
                if (!silent)
                    System.Windows.Forms.MessageBox.Show(string.Format("Unable to load configuration: {0}", e.Message));
            }
        }

        void ConstrainConfigurations(int filterCount)
        {
            List<FilterWheelConfiguration> matchingConfigurations = new List<FilterWheelConfiguration>();
            foreach (FilterWheelConfiguration configuration in configurations)
            {
                if (configuration.Count == filterCount)
                    matchingConfigurations.Add(configuration);
            }
            configurations = matchingConfigurations;
        }

        /// <summary>
        /// Checks the name against all configurations, using the first match. A name not in use is
        /// always valid; a name already in use is valid only when editing and only if it belongs to
        /// the current configuration. Example: with names [A, B] and current index 1, editing to B
        /// passes, editing to A fails, and adding either fails.
        /// </summary>
        public bool ValidConfigurationName(string name, bool newConfiguration)
        {
            List<string> configNames = new List<string>();
            foreach (FilterWheelConfiguration config in configurations)
            {
                configNames.Add(config.ConfigurationName);
            }
            int index = configNames.IndexOf(name);

            if (index < 0)
                return true;

            return ((!newConfiguration) && (index == currentConfigurationIndex));

        }
    }
}
