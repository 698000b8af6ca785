/*
 * A settings item whose value is one of an observable list of choices of a reference type.
 */
using System.Windows;
using System.Collections.ObjectModel;
using Ixsalin.Core;

namespace Ixsalin.Controls
{
	public interface ISettingsEditorChoiceItem<T> : ISettingsEditorItemManager where T : class
	{
		IChoice<T> Value { get; set; }
		ObservableCollection<IChoice<T>> Choices { get; }
	}
}
