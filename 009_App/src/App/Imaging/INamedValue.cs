/*
 * Pairs a display name with a reference-type item, and models a selectable list of such pairs in
 * which the selection and the contents each raise their own change event.
 */
using System;

namespace App.Imaging
{
    public interface INamedValue<T0> where T0 : class
    {
        String Name { get; }
        T0 Item { get; }
    }
    public interface INamedValueList<T0> where T0 : class
    {
          INamedValue<T0> Selected { get; set; }
          event EventHandler SelectionChanged;
          IItemList<INamedValue<T0>> Items { get; }
          event EventHandler ItemsChanged;
    }
}
