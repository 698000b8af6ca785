/*
 * A settings item holding a value-type value alongside an array of options.
 */
using System.Windows;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public interface ISettingsEditorEnumItem<T> : ISettingsEditorItemManager where T : struct
	{
		T Value { get; set; }
		IArray<T> Options { get; }
	}
}
