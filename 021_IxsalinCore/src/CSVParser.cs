namespace Ixsalin.Core
{
	/// <summary>
	/// Used by the <see cref="CSVLoader"/> class to aid in the parsing of a <see cref="CSVItem"/>.
	/// </summary>
    public class CSVParser
    {
        public CSVParser()
        {
        }
    }
}
