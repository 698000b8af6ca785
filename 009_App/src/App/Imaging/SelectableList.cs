/*
 * Keeps a list of named entries, one per item, and a single selected entry. ListChanged is raised
 * when the selection changes, and SelectionChanged2 after every SetItems. Items2 gives a read view
 * over the entries.
 */
using System;
using System.Linq;

namespace App.Imaging;
public class SelectableList<T> : INamedValueList<T> where T : class
{
	/// <summary>
	/// May point to an entry from an earlier SetItems. It is matched only by name.
	/// </summary>
	private INamedValue<T> selected;
	private ExtendedList<NamedItem<T>> items;
	private CollectionWrapper<INamedValue<T>, NamedItem<T>> wrapper;
	public SelectableList ()
	{
		selected = null;
		items = new  ExtendedList<NamedItem<T>> ();
		wrapper = new  CollectionWrapper<INamedValue<T>, NamedItem<T>> (items);
		return;
	}

	/// <summary>
	/// Rebuilds the entries from source, naming each one by the item's ToString. If no new entry
	/// has the same name as the current selection, the selection is cleared. Otherwise the old
	/// entry object stays selected.
	/// </summary>
	public void SetItems (IItemList<T> source)
	{
		items.Clear ();
		foreach (T item in source) {
			// Every source item must be non-null, because ToString is called on each one.
			NamedItem<T>? added = items.Append (new  NamedItem<T> (item.ToString (), item));
		}
		if (selected != null) {
			// Called only when selected is non-null, which IsSameName needs.
			INamedValue<T>? node = items.FirstOrDefault (new  Func<NamedItem<T>, bool> (IsSameName));
			if (node == null) {
				selected = null;
				OnListChanged ();
			}
		}
		// Raised every time, after ListChanged if the selection was cleared.
		OnSelectionChanged2 ();
		return;
	}

	public void SetItem (T? item)
	{
		if (item == null) {
			Select (null);
			return;
		}
		// Matches by reference. An item not in the list yields null, so Select clears the
		// selection.
		NamedItem<T>? model = items.FirstOrDefault (new  Func<NamedItem<T>, bool> ((NamedItem<T> i) => i.Item == item));
		Select (model);
		return;
	}

	public void Select (INamedValue<T>? value)
	{
		if (value == null) {
			if (selected != null) {
				selected = null;
				OnListChanged ();
			}
			return;
		}
		if (selected != null) {
			// NamedItem does not override Equals, so for its entries this is a reference
			// comparison.
			if (value.Equals (selected)) {
				return;
			}
		}
		selected = value;
		OnListChanged ();
		return;
	}

	public event EventHandler SelectionChanged2;

	private void OnSelectionChanged2 ()
	{
		DefaultAction.Raise (SelectionChanged2, this);
		return;
	}

	public event EventHandler ListChanged;

	private void OnListChanged ()
	{
		DefaultAction.Raise (ListChanged, this);
		return;
	}

	public IItemList<INamedValue<T>> Items2
	{
		get {
			return wrapper;
		}
	}

	public INamedValue<T>? Selected2
	{
		get {
			return selected;
		} set {
			Select (value);
		}
	}

	/// <summary>
	/// Dereferences selected, so it must not be called while nothing is selected.
	/// </summary>
	private bool IsSameName (NamedItem<T> item)
	{
		return item.Name == selected.Name;
	}

}
