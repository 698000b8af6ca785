/*
 * One filter slot: a fixed number plus an editable name and focus value.
 */
namespace Ixsalin.Image
{
	public interface IFilter
	{
		int Number { get; }
		string Name { get; set; }
		int Focus { get; set; }
	}
}
