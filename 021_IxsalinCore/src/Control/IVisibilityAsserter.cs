namespace Ixsalin.Core.Control
{
	/// <summary>
	/// Visibility asserter.
	/// </summary>
	public interface IVisibilityAsserter
	{
	    /// <summary>
	    /// Performs this instance.
	    /// </summary>
	    void Perform();
	}
}
