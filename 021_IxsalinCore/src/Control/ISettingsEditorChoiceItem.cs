/*
 * A settings item whose value is one of an observable list of choices of a reference type.
 */
using System.Collections.ObjectModel;
using Ixsalin.Core;

namespace Ixsalin.Core.Control
{
	public interface ISettingsEditorChoiceItem<T> : ISettingsEditorItemManager where T : class
	{
		IChoice<T> Value { get; set; }
		ObservableCollection<IChoice<T>> Choices { get; }
	}
}

namespace Ixsalin.Core.Control
{
	/// <summary>
	/// A choice item whose choices are named by text.
	/// </summary>
	public interface ISettingsEditorChoiceItem : ISettingsEditorChoiceItem<string>
	{
	}
}
