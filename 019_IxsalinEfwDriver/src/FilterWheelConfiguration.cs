/*
 * Holds a named filter set: per-slot filter names and focus offsets kept in two parallel arrays
 * whose length is the filter count. AdjustCount grows or shrinks both arrays together. Copy builds
 * new arrays, so an edited copy can be handed back without touching the stored configuration.
 */
using System;

namespace Ixsalin.Efw.Driver
{
public class FilterWheelConfiguration
    {
        string configurationName;

        string[] filterNames = new string[0];

        int[] focusOffsets = new int[0];

        public FilterWheelConfiguration(int filterCount, string configName)
        {
            // At least one filter is required.
            if (filterCount < 1)
                throw new ArgumentOutOfRangeException();
            configurationName = configName;
            AdjustCount(filterCount);
        }

        /// <summary>
        /// Leaves empty arrays and no name; XmlSerializer needs this constructor when reading saved
        /// configurations.
        /// </summary>
        public FilterWheelConfiguration()
        {
        }

        public FilterWheelConfiguration Copy()
        {
            FilterWheelConfiguration copy = new FilterWheelConfiguration();
            int count = Count;
            copy.filterNames = new string[count];
            System.Array.Copy(filterNames, copy.filterNames, count);
            copy.focusOffsets = new int[count];
            System.Array.Copy(focusOffsets, copy.focusOffsets, count);
            copy.configurationName = configurationName;
            return copy;
        }

        public int Count { get { return filterNames.Length; } }

        /// <summary>
        /// Shrinking drops trailing slots. Growing keeps existing entries and fills new ones with
        /// 1-based default names and zero offsets. Example: going from 3 to 5 adds "Filter 4" and
        /// "Filter 5", each with offset 0.
        /// </summary>
        public void AdjustCount(int newCount)
        {
            int oldCount = filterNames.Length;
            System.Array.Resize(ref filterNames, newCount);
            System.Array.Resize(ref focusOffsets, newCount);
            for (int filterIndex = oldCount; filterIndex < newCount; filterIndex++)
            {
                filterNames[filterIndex] = "Filter " + (filterIndex + 1);
                focusOffsets[filterIndex] = 0;
            }
        }

        public string ConfigurationName
        {
            get { return configurationName; }
            set { configurationName = value; }
        }

        public string FilterName(int filterIndex)
        {
            return filterNames[filterIndex];
        }

        public void set_FilterName(int filterIndex, string name)
        {
            filterNames[filterIndex] = name;
        }

        /// <summary>
        /// Exposes and replaces the array itself; as a public read/write property, it is also what
        /// XmlSerializer reads and writes.
        /// </summary>
        public string[] FilterNames
        {
            get { return filterNames; }
            set { filterNames = value; }
        }

        public long FocusOffset(int filterIndex)
        {
            return focusOffsets[filterIndex];
        }
        
        public void set_FocusOffset(int filterIndex, int offset)
        {
            focusOffsets[filterIndex] = offset;
        }

        public int[] FocusOffsets
        {
            get { return focusOffsets; }
            set { focusOffsets = value; }
        }
    }
}
