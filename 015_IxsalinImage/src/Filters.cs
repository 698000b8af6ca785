/*
 * Keeps the named filters of one wheel and persists them in a text file per wheel name and serial.
 * The file holds one number|name|focus line per filter. Set loads the file, then pads or trims the
 * list to the wheel's reported position count. SaveFilters writes the list back and also runs on
 * shutdown. InternalFilterWheel calls Set when a wheel is attached and SaveFilters when it
 * disconnects.
 */
#region Using

using Ixsalin.Core;

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

#endregion

namespace Ixsalin.Image
{
    public class Filters : ArrayBase<IFilter, Filter>, IFilters
    {
        private static readonly string FilterSaveDir;

        /// <summary>
        /// The data folder is picked once for all instances; one particular Tools.Company value
        /// selects a different folder name.
        /// </summary>
        static Filters()
        {
            FilterSaveDir = Tools.GetDataDir("IxsalinFilters", false);
            if (Tools.Company == Company.DORVILIA)
            {
                FilterSaveDir = Tools.GetDataDir("DORVILIAFilters", false);
            }
        }

        private string fileLocation;

        public Filters() : base(null)
        {
        }

        public Filters(string name, string serial, int nFilter)
            : this()
        {
            // A slash in the name would act as a folder separator in the combined file path, so it
            // is replaced with a hyphen.
            if (name == "EFW2/3")
            {
                name = "EFW2-3";
            }

            Set(name, serial, nFilter);
        }

        protected override void DoShutdown()
        {
            // Runs the base shutdown first, then saves the list to the file chosen by the last
            // Set.
            base.DoShutdown();

            SaveFilters();
        }

        public void Set(string name, string serial, int nFilter)
        {
            fileLocation = Path.Combine(FilterSaveDir, name, serial, "Filters.txt");

            // The list is emptied before reading, so each call replaces the filters rather than
            // adding to them.
            Clear(true);
            if (File.Exists(fileLocation))
            {
                using (StreamReader streamReader = new StreamReader(fileLocation))
                {
                    while (!streamReader.EndOfStream)
                    {
                        string line = streamReader.ReadLine();
                        if (string.IsNullOrWhiteSpace(line))
                        {
                            continue;
                        }

                        string[] tokens = line.Split('|');
                        // Lines that do not split into exactly three fields are skipped. An
                        // unparsable number or focus becomes 0 after an error message, while the
                        // name is kept as written.
                        if (tokens.Length == 3)
                        {
                            int number;
                            if (!int.TryParse(tokens[0], out number))
                            {
                                number = 0;
                                IxsalinMessageBox.ShowMessage("Error", "Failed to read the filter number. Defaulting to 0");
                            }

                            int focus;
                            if (!int.TryParse(tokens[2], out focus))
                            {
                                focus = 0;
                                IxsalinMessageBox.ShowMessage("Error", "Failed to read the filter offset. Defaulting to 0");
                            }

                            Add(new Filter(number, tokens[1], focus), true);
                        }
                    }
                }

                // An nFilter of -1 keeps exactly what the file held.
                if (nFilter == -1)
                {
                    return;
                }

                if (nFilter != Count)
                {
                    // Missing slots get placeholders numbered after the loaded count: with 3
                    // loaded and nFilter 5, "Filter 4" and "Filter 5" are added with focus 0.
                    if (nFilter > Count)
                    {
                        int nMissing = nFilter - Count;
                        int existingCount = Count;
                        for (int i = 0; i < nMissing; i++)
                        {
                            int n = existingCount + 1 + i;
                            Add(new Filter(n, string.Format("Filter {0}", n), 0), true);
                        }
                    }
                    else
                    {
                        int last = Count;
                        // first works out to nFilter, so entries are removed from the end down to
                        // that count: with 7 loaded and nFilter 5, indices 6 and then 5 are
                        // removed.
                        int first = Count - (Count - nFilter);

                        for (int i = last; i > first; i--)
                        {
                            RemoveAt(i - 1, true);
                        }
                    }
                }
            }
            else
            {
                // With no file, nFilter placeholders numbered from 1 are created; -1 leaves the
                // list empty.
                if (nFilter != -1)
                {
                    for (int i = 1; i <= nFilter; i++)
                    {
                        Add(new Filter(i, string.Format("Filter {0}", i), 0), true);
                    }
                }
            }
        }

        public void SaveFilters()
        {
            // Without a prior Set there is no file location, and nothing is saved.
            if (fileLocation == null)
            {
                return;
            }

            Tools.CreateDirectoryForFile(fileLocation);

            if (File.Exists(fileLocation))
            {
                StringBuilder existing = new StringBuilder();
                using (StreamReader sr = new StreamReader(fileLocation))
                {
                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();
                        existing.AppendLine(line);
                    }
                }

                // Existing lines are overwritten in order by the current filters. Lines past Count
                // are kept, so entries for positions the wheel no longer reports survive. Blank
                // lines, including the trailing one from the split, are dropped on writing.
                List<string> ss = new List<string>(existing.ToString().Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None));
                for (int i = 0; i < Count; i++)
                {
                    if (i >= ss.Count)
                    {
                        ss.Add(this[i].ToString().Trim());
                    }
                    else
                    {
                        ss[i] = this[i].ToString().Trim();
                    }
                }

                using (StreamWriter sw = new StreamWriter(fileLocation, false))
                {
                    foreach (string line in ss)
                    {
                        if (!string.IsNullOrWhiteSpace(line))
                        {
                            sw.WriteLine(line);
                        }
                    }
                }
            }
            else
            {
                using (StreamWriter sw = new StreamWriter(fileLocation, false))
                {
                    foreach (var item in this)
                    {
                        sw.WriteLine(item);
                    }
                }
            }
        }

        public Core.IArray<IFilter> Values
        {
            get
            {
                return this;
            }
        }
    }
}
