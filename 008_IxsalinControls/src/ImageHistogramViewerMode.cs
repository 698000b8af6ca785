namespace Ixsalin.Controls
{
	/// <summary>
	/// Image histogram viewer mode.
	/// </summary>
	public enum ImageHistogramViewerMode
	{
		/// <summary>
		/// BlackWhite
		/// </summary>
        BlackWhite,
		/// <summary>
		/// Red
		/// </summary>
		Red,
		/// <summary>
		/// Green
		/// </summary>
		Green,
		/// <summary>
		/// Blue
		/// </summary>
		Blue
    }
}
