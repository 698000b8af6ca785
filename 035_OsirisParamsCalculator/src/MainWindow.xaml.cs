/*
 * Code-behind for the main window: it creates the MainModel, makes it the binding source, fills a
 * rich text box with help text from an RTF resource, and maps the lens combo box index to the
 * model's LensType. It also holds a helper that averages a 512-line calibration text file into a
 * brace-formatted pair.
 */
using Ixsalin.Core;
using OsirisParamsCalculator.Properties;
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace OsirisParamsCalculator
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private MainModel model;

        public MainWindow()
        {
            // InitializeComponent must run first, because rtBox exists only after it.
            InitializeComponent();
            this.model = new MainModel();
            this.DataContext = this.model;
            // The RTF resource bytes are wrapped in a stream and loaded over the whole document
            // range, replacing its content.
            using (var stream = new MemoryStream(Properties.Resources.HelpMain))
            {
                TextRange range = new TextRange(rtBox.Document.ContentStart, rtBox.Document.ContentEnd);
                range.Load(stream, DataFormats.Rtf);
            }
        }

        private void RunTestCode()
        {
            var sb = new StringBuilder();
            sb.Append("{");
            for (int i = 270; i <= 500; i += 10)
            {
                string filename = $@"C:\Users\sampleuser\Documents\Osiris\Calibration-Thermal-20160615\O15083\black_10_1_{i}.txt";
                sb.Append(ProcessCalibFile(filename, i));
                if (i < 500)
                    sb.Append(",");
            }
            sb.Append("}");

        }

        private string ProcessCalibFile(string filename, int thermistorValue)
        {
            if (!File.Exists(filename))
                return "";
            var buffer = new double[512];
            double val;

            using (var fs = File.OpenRead(filename))
            {
                var sr = new StreamReader(fs);
                int v = 0;
                // Exactly 512 lines are read. A line that is not an integer, or a file that is too
                // short (ReadLine then returns null), gives an empty string, as a missing file
                // does.
                for (int i = 0; i < 512; i++)
                {
                    if (!int.TryParse(sr.ReadLine(), out v))
                        return "";
                    buffer[i] = v;
                }
            }
            var stats = new Stats();
            stats.AddData(buffer, 0, -1);
            val = stats.Mean;
            // Doubled braces escape to literal ones, so a value of 300 with a mean of 12.5 gives
            // "{300,12.5}".
            return $"{{{thermistorValue},{val}}}";
        }

        private void lensSelectionCb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The model is assigned only after InitializeComponent, so this check skips calls that
            // arrive before then.
            if (this.model != null)
            {
                // A sender that is not a ComboBox falls back to index 0, which is Unset; any other
                // index outside 0–2, including -1 for no selection, throws.
                int lensIndex = (sender as ComboBox)?.SelectedIndex ?? 0;
                switch (lensIndex)
                {
                    case 0:
                        this.model.LensType = LensType.Unset;
                        break;
                    case 1:
                        this.model.LensType = LensType.Old;
                        break;
                    case 2:
                        this.model.LensType = LensType.New;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("Lens index");
                }
            }
        }
    }
}
