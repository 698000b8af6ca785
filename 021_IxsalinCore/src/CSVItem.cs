namespace Ixsalin.Core
{
	/// <summary>
	/// Class representing a single item within a comma-sperated line.
	/// </summary>
    public class CSVItem : ICSVItem
    {
		public CSVItem(int id, string value)
		{
			TitleID = id;
			Value = value;
		}

		/// <summary>
		/// Gets the index of the title for this item.
		/// </summary>
		public int TitleID { get; private set; }

		/// <summary>
		/// Gets the value of the item.
		/// </summary>
		public string Value { get; private set; }
    }
}
