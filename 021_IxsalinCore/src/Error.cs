namespace Ixsalin.Core
{
	/// <summary>
	/// Class used for creating an error to be attached to another object.
	/// </summary>
	public class Error : IError
	{
		public Error(string title, string description)
		{
			Title = title;
			Description = description;
		}

		/// <summary>
		/// Gets the title of the error.
		/// </summary>
		public string Title { get; private set; }

		/// <summary>
		/// Gets the description of the error.
		/// </summary>
		public string Description { get; private set; }
	}
}
