using System.Collections.Generic;
using System.Linq;

namespace Ixsalin.Core
{
	/// <summary>
	/// A read-only list that reports its changes.
	/// </summary>
	public interface IArray<T> : IArray, IEnumerable<T>, ISimpleUpdatable
	{
		T this[int index] { get; }
		T First { get; }
		T Last { get; }
	}

	public interface IEditableArray<T> : IArray<T>
	{
		void ClearAndFire(bool fireUpdated = true);
		T Add(T t, bool fireUpdated = true);
		void FireUpdated();
	}

	public class ArrayBase<T> : ArrayBase<T, T>
	{
		public ArrayBase(ITimingHelper timing = null)
			: base(timing)
		{
		}
	}

	public interface IChoice<T>
	{
		string Name { get; }
		T Item { get; }
	}

	public interface IChoices<T>
	{
		event SimpleHandler ItemsChanged;
		IArray<IChoice<T>> Items { get; }
		ISetableSmartHandler<IChoice<T>> Selected { get; }
	}

	/// <summary>
	/// Items to choose from, each named by its ToString, and the one selected.
	/// </summary>
	public class Choices<T> : IChoices<T> where T : class
	{
		private SimpleArray<IChoice<T>> items;
		private SmartHandler<IChoice<T>> selected;

		public Choices()
		{
			items = new SimpleArray<IChoice<T>>();
			selected = new SmartHandler<IChoice<T>>(null);
		}

		/// <summary>
		/// Replaces the items; the selection stays on its item when that is still there.
		/// </summary>
		public void SetFrom(IEnumerable<T> toSet)
		{
			var previous = selected.Value != null ? selected.Value.Item : null;
			items = new SimpleArray<IChoice<T>>(toSet.Select(t => (IChoice<T>)new Choice<T>(t.ToString(), t)));
			Tools.FireHandler(ItemsChanged);
			SetSelectedItem(previous);
		}

		public void SetSelectedItem(T item)
		{
			selected.Value = items.FirstOrDefault(c => item != null && Equals(c.Item, item));
		}

		public event SimpleHandler ItemsChanged;

		public IArray<IChoice<T>> Items
		{
			get { return items; }
		}

		public ISetableSmartHandler<IChoice<T>> Selected
		{
			get { return selected; }
		}
	}
}
