/*
 * Holds one FITS setting as a title, a value and an include flag, starting as empty strings and
 * excluded.
 */
namespace Ixsalin.Image
{
    public class FITSSettingRecord : IFITSSettingRecord
    {
        public FITSSettingRecord()
        {
            Title = string.Empty;
            Value = string.Empty;
            Include = false;
        }

        public string Title { get; set; }

        public string Value { get; set; }

        public bool Include { get; set; }
    }
}
