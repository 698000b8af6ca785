/*
 * A settings item holding a value-type value alongside an array of options.
 */
using Ixsalin.Core;

namespace Ixsalin.Core.Control
{
	public interface ISettingsEditorEnumItem<T> : ISettingsEditorItemManager where T : struct
	{
		T Value { get; set; }
		IArray<T> Options { get; }
	}
}
