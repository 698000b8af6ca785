namespace Ixsalin.Core
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>
    /// The info view results model
    /// </summary>
    public class InfoDisplayVM : ArrayBase<InfoDisplayItemVM>
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoDisplayVM"/> class.
        /// </summary>
        /// <param name="host">The host.</param>
        public InfoDisplayVM(object host)
        {
            GenerateItems(host);
        }

        /// <summary>
        /// Updates the items with the specified host.
        /// </summary>
        /// <param name="host">The host.</param>
        public void Update(object host)
        {
            GenerateItems(host);
        }

        /// <summary>
        /// Generates the items.
        /// </summary>
        /// <param name="host">The host.</param>
        private void GenerateItems(object host)
        {
            Clear(false);
            var hostType = host.GetType();
            var pInfos = hostType.GetProperties();
            foreach (var p in pInfos)
            {
                var pType = p.PropertyType;
                var knownType = KnownTypes.GetKnownType(pType);
                switch (knownType)
                {
                    case KnownType.String:
                        Add(new InfoDisplayItemString(p.Name, p.GetValue(host, null) as string));
                        break;
                    case KnownType.Bool:
                        Add(new InfoDisplayItemBool(p.Name, (bool)p.GetValue(host, null)));
                        break;
                    case KnownType.Int:
                        Add(new InfoDisplayItemInt(p.Name, (int)p.GetValue(host, null)));
                        break;
                    case KnownType.Double:
                        Add(new InfoDisplayItemDouble(p.Name, (double)p.GetValue(host, null)));
                        break;
                    case KnownType.TimeSpan:
                        var t = (TimeSpan)p.GetValue(host, null);
                        Add(new InfoDisplayItemString(p.Name, String.Format("{0}ms", t.TotalMilliseconds)));
                        break;
                    case KnownType.Enum:
                        var v = p.GetValue(host, null);
                        Add(new InfoDisplayItemString(p.Name, v.ToString()));
                        break;
                    case KnownType.ISmartHandlerString:
                        Add(new InfoDisplayItemString(p.Name, p.GetValue(host, null) as ISmartHandler<string>));
                        break;
                    case KnownType.ISmartHandlerBool:
                        Add(new InfoDisplayItemBool(p.Name, p.GetValue(host, null) as ISmartHandler<bool>));
                        break;
                    case KnownType.ISmartHandlerUShort:
                        Add(new InfoDisplayItemUShort(p.Name, p.GetValue(host, null) as ISmartHandler<ushort>));
                        break;
                    case KnownType.ISmartHandlerInt:
                        Add(new InfoDisplayItemInt(p.Name, p.GetValue(host, null) as ISmartHandler<int>));
                        break;
                    case KnownType.ISmartHandlerDouble:
                        Add(new InfoDisplayItemDouble(p.Name, p.GetValue(host, null) as ISmartHandler<double>));
                        break;
                    case KnownType.ISmartHandlerTimeSpan:
                        Add(new InfoDisplayItemTimeSpan(p.Name, p.GetValue(host, null) as ISmartHandler<TimeSpan>));
                        break;
                    case KnownType.SubClass:
                        var val = p.GetValue(host, null);
                        var sub = val as ISmartHandler;
                        if (sub != null)
                        {
                            Add(new InfoDisplayItemSmartHandler(p.Name, sub));
                        }
                        break;
                }
            }
            FireUpdated();
        }

        /// <summary>
        /// Sets the visibility.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expression">The expression.</param>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        public void SetVisibility<T>(Expression<Func<T>> expression, bool isVisible)
        {
            var id = Tools.GetPropertyName(expression);
            SetVisibility(id, isVisible);
        }

        /// <summary>
        /// Sets the visibility.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expression">The expression.</param>
        /// <param name="handler">The handler.</param>
        /// <param name="isVisible">The is visible.</param>
        public void SetVisibility<T>(Expression<Func<T>> expression, ISmartHandler<bool> handler, Func<bool> isVisible = null)
        {
            var id = Tools.GetPropertyName(expression);
            SetVisibility(id, handler, isVisible);
        }

        /// <summary>
        /// Sets the visibility.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        public void SetVisibility(string id, bool isVisible)
        {
            var item = this.FirstOrDefault(i => i.ID == id);
            if (item == null)
            {
                return;
            }
            item.SetVisibility(isVisible);
        }

        /// <summary>
        /// Sets the visibility.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="handler">The handler.</param>
        /// <param name="isVisible">The is visible.</param>
        public void SetVisibility(string id, ISmartHandler<bool> handler, Func<bool> isVisible = null)
        {
            var item = this.FirstOrDefault(i => i.ID == id);
            if (item == null)
            {
                return;
            }
            item.SetVisibility(handler, isVisible);
        }

        /// <summary>
        /// Sets the index.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expression">The expression.</param>
        /// <param name="index">The index.</param>
        public void SetIndex<T>(Expression<Func<T>> expression, int index)
        {
            var id = Tools.GetPropertyName(expression);
            SetIndex(id, index);
        }

        /// <summary>
        /// Sets the index.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="index">The index.</param>
        public void SetIndex(string id, int index)
        {
            var item = this.FirstOrDefault(i => i.ID == id);
            if (item == null)
            {
                return;
            }
            Move(item, index);
        }


        /// <summary>
        /// Sets the colour of the text.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id">The identifier.</param>
        /// <param name="brush">The brush.</param>
        public void SetTextColour<T>(Expression<Func<T>> id, IxsalinColour brush)
        {
            var item = Find(id);
            if (item == null)
            {
                return;
            }
            item.SetTextColour(brush);
        }

        /// <summary>
        /// Sets the colour of the text.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id">The identifier.</param>
        /// <param name="brush">The brush.</param>
        public void SetTextColour<T>(Expression<Func<T>> id, ISmartHandler<IxsalinColour> brush)
        {
            var item = Find(id);
            if (item == null)
            {
                return;
            }
            item.SetTextColour(brush);
        }

        /// <summary>
        /// Sets the colour of the background.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id">The identifier.</param>
        /// <param name="brush">The brush.</param>
        public void SetBackgroundColour<T>(Expression<Func<T>> id, IxsalinColour brush)
        {
            var item = Find(id);
            if (item == null)
            {
                return;
            }
            item.SetBackgroundColour(brush);
        }

        /// <summary>
        /// Sets the colour of the background.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id">The identifier.</param>
        /// <param name="brush">The brush.</param>
        public void SetBackgroundColour<T>(Expression<Func<T>> id, ISmartHandler<IxsalinColour> brush)
        {
            var item = Find(id);
            if (item == null)
            {
                return;
            }
            item.SetBackgroundColour(brush);
        }

        /// <summary>
        /// Finds the specified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        private InfoDisplayItemVM Find<T>(Expression<Func<T>> id)
        {
            var idText = Tools.GetPropertyName(id);
            return this.FirstOrDefault(i => i.ID == idText);
        }
    }
}
