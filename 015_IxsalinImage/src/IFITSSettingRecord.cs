/*
 * One editable header setting: a title, its value and whether to include it.
 */
namespace Ixsalin.Image
{
	public interface IFITSSettingRecord
	{
		string Title { get; set; }
		string Value { get; set; }
		bool Include { get; set; }
	}
}
