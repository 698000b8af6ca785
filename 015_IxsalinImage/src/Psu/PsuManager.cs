/*
 * Keeps the list of power supplies attached to serial ports and rebuilds it on a repeating timer
 * cycle. Each cycle queries Windows management data for plug-and-play devices whose caption
 * contains a COM name. It pairs every port name with such a caption and keeps the ports whose text
 * holds a fixed marker. If the latest supply's port is still listed, the cycle stops early.
 * Otherwise held supplies are shut down and removed, new ones are created for matching ports, and
 * listeners are notified.
 */
using Ixsalin.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixsalin.Image.Psu
{
    /// <summary>
    /// A Psu Manager, which is responsible for all available Psu (s)
    /// </summary>
    public class PsuManager : ArrayBase<IPsu, TenmaPsu>
    {
        #region Properties

        /// <summary>
        /// The most recently created supply, whose port id is the one the cycle checks against the
        /// current ports.
        /// </summary>
        private TenmaPsu psu;

        List<string> portDescriptions;

        bool found;

        bool canUpdate;

        bool addNewPsu;

        /// <summary>
        /// The names of the COM ports that have a relevant PSU attached.
        /// </summary>
        List<string> RelevantComName = new List<string>();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a PSU Manager using the specified ITimingHelper
        /// to update repeatedly.
        /// </summary>
        /// <param name="timing">An ITimingHelper to use</param>
        public PsuManager(ITimingHelper timing)
            : base(timing)
        {
            portDescriptions = new List<string>();
            //setup repeat
            AddRepeat(OnCycle, "PsuManager-Cycle");
        }

        #endregion

        private void OnCycle()
        {
            RelevantComName.Clear();
            using (var searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM WIN32_PnPEntity WHERE Caption like '%(COM%'"))
            {
                string[] portNames = System.IO.Ports.SerialPort.GetPortNames();
                using (var results = searcher.Get())
                {
                    var objects = results.Cast<System.Management.ManagementBaseObject>().ToList();
                    var ports = objects.Select(p => p["Caption"].ToString()).ToList();
                    // Each entry reads as the port name, then " | ", then the first caption
                    // containing that name, so COM3 gives "COM3 | " followed by that caption. With
                    // no match the caption part is empty.
                    portDescriptions = portNames.Select(n => n + " | " + ports.FirstOrDefault(s => s.Contains(n))).ToList();
                    objects.ForEach(o => o.Dispose());
                }

                foreach (string data in portDescriptions)
                {
                    if (data.Contains("USB-K-R"))
                    {
                        // Splitting on '|' keeps the space before the separator, so "COM3 " with
                        // its trailing space is the string stored and later compared.
                        string[] com = data.Split('|');
                        RelevantComName.Add(com[0]);
                        addNewPsu = true;
                        canUpdate = true;
                    }
                }
            }

            if (Count > 0)
            {
                found = false;
                for (int t = 0; t < RelevantComName.Count; t++)
                {
                    if (string.Equals(psu.portId, RelevantComName[t]))
                    {
                        found = true;
                        // Returning here skips both adding supplies and firing the update, so a
                        // supply whose port is still listed is left untouched.
                        return;
                    }
                }

                if (RelevantComName.Count < 1)
                {
                    found = false;
                }

                if (!found)
                {
                    // Each supply is shut down before it is removed. Removal passes false, so
                    // listeners hear only the single FireUpdated below.
                    while (Count > 0)
                    {
                        SimpleArray[0].Shutdown();
                        RemoveAt(0, false);
                    }
                    canUpdate = true;
                }
            }
            if (addNewPsu)
            {
                for (int i = 0; i < RelevantComName.Count; i++)
                {
                    psu = new TenmaPsu(this.Timing, RelevantComName[i]);
                    this.Add(psu, false);
                }
            }
            if (canUpdate)
            {
                FireUpdated();
                canUpdate = false;
            }
        }

        /// <summary>
        /// Destructor for Psu Manager
        /// </summary>
        ~PsuManager()
        {
            RelevantComName.Clear();
        }
    }
}
