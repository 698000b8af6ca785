/*
 * Holds an editable exposure sequence as a list of SequenceRow items with settings, and saves it
 * to or loads it from XML. Row edits are exposed as SmartAction commands that work on the row held
 * in SelectedRow, using its ID to find the row's position. SaveXML writes one file per sequence
 * into sequenceDir, named from Name and ID. LoadXML reads the same element layout back into the
 * handlers and adds the rows it finds.
 */
using Ixsalin.Core;
using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace Ixsalin.Image
{
    public class Sequence : ArrayBase<ISequenceRow, SequenceRow>, ISequence
    {
        string sequenceDir;

        /// <summary>
        /// Default save folder: an Images folder under the user's My Pictures folder.
        /// </summary>
        static readonly string defaultImageSaveLocation = string.Format(@"{0}/Images",
            Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures));

        public Sequence(string sequenceDir) : this(string.Empty, sequenceDir) { }
        /// <summary>
        /// Each new sequence gets a fresh Guid. Both delays default to zero, repeats default to 1,
        /// the type is Sequential, the exposure mode is Light and new row names start with "Image".
        /// </summary>
        public Sequence(string name, string sequenceDir)
            : base(null)
        {
            this.sequenceDir = sequenceDir;
            id = new SmartHandler<Guid>(Guid.NewGuid());
            Name = new SmartHandler<string>(name);
            DelayBeforeStart = SmartRangeTimeSpan.CreateList(CameraExposureDefaults.ExposureValuesWithZero);
            DelayBeforeStart.Value.Value = TimeSpan.FromSeconds(0);
            DelayBetweenExposures = SmartRangeTimeSpan.CreateList(CameraExposureDefaults.ExposureValuesWithZero);
            DelayBetweenExposures.Value.Value = TimeSpan.FromSeconds(0);

            TotalRepeats = SmartRangeInt.CreateLinear(1, int.MaxValue, 1, 1);
            SeqType = new SmartHandler<SequenceType>(SequenceType.Sequential);
            ExposureMode = new SmartHandler<SequenceExposureMode>(SequenceExposureMode.Light);
            ImageSaveLocation = new IxsalinDirectory(defaultImageSaveLocation);
            DefaultImageName = new SmartHandler<string>("Image");
            Save = new SmartAction(() => SaveXML());

            SelectedRow = new SmartHandler<ISequenceRow>();
            AddRow = new SmartAction(OnAddRow);
            DeleteSelectedRow = new SmartAction(OnDeleteSelectedRow);
            ClearRows = new SmartAction(OnClearRows);
            MoveSelectedRowUp = new SmartAction(OnMoveSelectedRowUp);
            MoveSelectedRowDown = new SmartAction(OnMoveSelectedRowDown);
        }

        private void OnAddRow()
        {
            // The row name takes a 1-based suffix from the row count before adding, so with two
            // rows and the default name the new row is "Image_3".
            Add(new SequenceRow(string.Format("{0}_{1}", DefaultImageName.Value, Count + 1)));
        }

        private void OnDeleteSelectedRow()
        {
            if (SelectedRow == null || SelectedRow.Value == null)
                return;

            // Matches by ID rather than by reference; the selection is cleared only if a row was
            // actually removed.
            if(RemoveFirstOrDefault(row => row.ID.Value == SelectedRow.Value.ID.Value)) 
                SelectedRow.ClearValue();
        }

        private void OnClearRows()
        {
            Clear(true);
        }

        private void OnMoveSelectedRowUp()
        {
            if (SelectedRow == null || SelectedRow.Value == null)
                return;

            int indexOf;
            SequenceRow r = Find(SelectedRow.Value.ID.Value, out indexOf);
            // A row already at the top, or no longer in the list, stays where it is.
            if (r == null || indexOf == 0)
                return;

            // Remove then reinsert one place earlier: with A,B,C and C selected, index 2 gives A,B
            // and then A,C,B.
            RemoveAt(indexOf, false);
            Insert(indexOf - 1, r);
        }

        private void OnMoveSelectedRowDown()
        {
            if (SelectedRow == null || SelectedRow.Value == null)
                return;

            int indexOf;
            SequenceRow r = Find(SelectedRow.Value.ID.Value, out indexOf);
            // The last row cannot move down.
            if (r == null || indexOf == Count - 1)
                return;

            // Example: with A,B,C and B selected at index 1, removal gives A,C and inserting at 2
            // gives A,C,B.
            RemoveAt(indexOf, false);
            Insert(indexOf + 1, r);
        }

        /// <summary>
        /// Linear search by row ID. It returns the row and its index, or null and -1 if no row has
        /// that ID.
        /// </summary>
        private SequenceRow Find(Guid id, out int index)
        {
            int cnt = Count;
            for (int i = 0; i < cnt; i++)
            {
                SequenceRow test = SimpleArray[i];
                if (test.ID.Value == id)
                {
                    index = i;
                    return test;
                }
            }
            index = -1;
            return null;
        }

        /// <summary>
        /// Reads the layout that SaveXML writes, and appends the rows to any rows already present.
        /// A bad ID or SequenceType keeps the current value, but the other fields are parsed
        /// strictly and throw. A missing file is only logged; any other failure is logged and
        /// rethrown, and fields already assigned keep their new values.
        /// </summary>
        public void LoadXML(string filename)
        {

            try
            {
                XDocument xmlDoc = XDocument.Load(filename);
                XElement infoElement = xmlDoc.Element("Sequence").Element("Info");
                Guid loadedId;
                if (Guid.TryParse(infoElement.Element("ID").Value, out loadedId))
                    id.Value = loadedId;
                Name.Value = infoElement.Element("Name").Value;

                SequenceType loadedSeqType;
                if (Enum.TryParse<SequenceType>(infoElement.Element("SequenceType").Value, out loadedSeqType))
                    SeqType.Value = loadedSeqType;

                DelayBeforeStart.Value.Value = TimeSpan.Parse(infoElement.Element("DelayBeforeStart").Value);
                DelayBetweenExposures.Value.Value = TimeSpan.Parse(infoElement.Element("DelayBetweenExposures").Value);

                TotalRepeats.Value.Value = int.Parse(infoElement.Element("TotalRepeats").Value);

                ImageSaveLocation.Path.Value = infoElement.Element("ImageSaveLocation").Value;
                ExposureMode.Value = (SequenceExposureMode)Enum.Parse(typeof(SequenceExposureMode), infoElement.Element("ExposureMode").Value);

                // Descendants finds Row elements at any depth, not only under Rows.
                var rowElements = xmlDoc.Descendants("Row");
                // Parse through each element in the XML document
                foreach (var rowElement in rowElements)
                {
                    string idStr = rowElement.Element("ID").Value;
                    bool active = Convert.ToBoolean(rowElement.Element("On").Value);
                    string filenameStr = rowElement.Element("Filename").Value;
                    string scriptStr = rowElement.Element("Script").Value;
                    TimeSpan time = TimeSpan.Parse(rowElement.Element("ExposureTime").Value);
                    int binning = Convert.ToInt32(rowElement.Element("Binning").Value);
                    int filter = Convert.ToInt32(rowElement.Element("FilterWheel").Value);
                    Add(new SequenceRow(idStr, active, filenameStr, scriptStr, time, binning, filter));
                };
            }
            catch (FileNotFoundException notFndEx)
            {
                DebugReporter.WriteMessage("No file found\n\t" + notFndEx);
            }
            catch (Exception ex)
            {
                DebugReporter.WriteMessage(string.Format("while loading seuqences no root element was found in {0}\n\t", filename) + ex);
                throw;
            }
        }

        private void SaveXML()
        {
            XDocument xmlDoc = new XDocument();
            xmlDoc.Add(
                new XElement("Sequence",
                  new XElement("Info",
                            new XElement("ID", ID.Value),
                            new XElement("Name", Name.Value),
                            new XElement("SequenceType", SeqType.Value),
                            new XElement("DelayBeforeStart", DelayBeforeStart.Value.Value.ToString()),
                            new XElement("DelayBetweenExposures", DelayBetweenExposures.Value.Value.ToString()),
                            new XElement("TotalRepeats", TotalRepeats.Value.Value),
                            new XElement("ImageSaveLocation", ImageSaveLocation.Path.Value),
                            new XElement("ExposureMode", ExposureMode.Value.ToString())
                    ),
                  new XElement("Rows",
                      from x in Rows
                      select new XElement("Row",
                                  new XElement("ID", x.ID.Value.ToString()),
                                  new XElement("On", x.On.Value.ToString()),
                                  new XElement("Filename", x.Filename.Value),
                                  new XElement("Script", x.Script.Value),
                                  new XElement("ExposureTime", x.ExposureTime.Value.Value.ToString()),
                                  new XElement("Binning", x.Binning.Value.Value.ToString()),
                                  new XElement("FilterWheel", x.FilterWheel.Value.Value.ToString())
                            )
                    )
                ));

            // File name is Name_ID.xml, so sequences with the same name but different IDs get
            // separate files, and renaming a sequence writes a new file.
            xmlDoc.Save(Path.Combine(sequenceDir, string.Format("{0}_{1}.xml", Name.Value, ID.Value)));
        }

        /// <summary>
        /// The name is used as the display text, for example in list controls.
        /// </summary>
        public override string ToString()
        {
            return Name.Value;
        }

        public ISetableSmartHandler<string> Name { get; private set; }
        public ISmartRangeTimeSpan DelayBeforeStart { get; private set; }
        public ISmartRangeTimeSpan DelayBetweenExposures { get; private set; }
        public ISmartRangeInt TotalRepeats { get; private set; }
        public ISetableSmartHandler<SequenceType> SeqType { get; private set; }
        public ISetableSmartHandler<SequenceExposureMode> ExposureMode { get; private set; }
        public IIxsalinDirectory ImageSaveLocation { get; private set; }
        /// <summary>
        /// The sequence is itself the row array.
        /// </summary>
        public IArray<ISequenceRow> Rows { get { return this; } }
        public ISetableSmartHandler<ISequenceRow> SelectedRow { get; private set; }
        public ISetableSmartHandler<string> DefaultImageName { get; private set; }

        public ISmartAction AddRow { get; private set; }
        public ISmartAction DeleteSelectedRow { get; private set; }
        public ISmartAction ClearRows { get; private set; }
        public ISmartAction MoveSelectedRowUp { get; private set; }
        public ISmartAction MoveSelectedRowDown { get; private set; }
        public ISmartAction Save { get; private set; }

        SmartHandler<Guid> id;
        public ISmartHandler<Guid> ID { get { return id; } }
    }
}
