/*
 * A single header record holds a keyword, an optional value and a comment. The IO variant parses
 * itself from text and formats its value back.
 */
namespace Ixsalin.Image
{
	public interface IFITSHeaderItem
	{
		string Keyword { get; }
		bool HasValue { get; }
		string Value { get; }
		string Comment { get; }
	}

	public interface IFITSHeaderItemIO : IFITSHeaderItem
	{
		bool TryReadFrom(string text);
		string GetValueString();
	}
}
