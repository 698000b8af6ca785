/*
 * Pairs an item with a display name. Both are fixed at construction and both may be null. ToString
 * returns the name.
 */
namespace App.Imaging;
public class NamedItem<T> : INamedValue<T> where T : class
{
	private string name;
	private T item;
	public NamedItem (string? name, T? item)
	{
		Name = name;
		Item = item;
		return;
	}

	public override string? ToString ()
	{
		return Name;
	}

	public string? Name
	{
		get {
			return name;
		} private set {
			name = value;
		}
	}

	public T? Item
	{
		get {
			return item;
		} private set {
			item = value;
		}
	}

}
