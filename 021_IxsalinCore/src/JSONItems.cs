using System;
using System.Globalization;
using System.Linq;

namespace Ixsalin.Core
{
    /// <summary>
    /// This is the base class for all json file elements.
    /// </summary>
    public class JSONItemBase : IJSONItem
    {
        /// <summary>
        /// This is the type of item.
        /// </summary>
        public JSONItemType Type { get; private set; }

        /// <summary>
        /// This is the title of the item.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Creates a new base item.
        /// </summary>
        /// <param name="type">This is the JSON item type.</param>
        /// <param name="title">This is the item title (may be null).</param>
        protected JSONItemBase(JSONItemType type, string title)
        {
            Type = type;
            Title = Tools.MakeCamelCase(title);
        }
    }

    /// <summary>
    /// This is a single value item.
    /// </summary>
    public class JSONItemSingle : JSONItemBase, IJSONItemSingle
    {
        private string value;

        /// <summary>
        /// This is the string value.
        /// </summary>
        public string Value { get { return value; } }

        /// <summary>
        /// Creates a new single valued item.
        /// </summary>
        /// <param name="title">This is the title.</param>
        /// <param name="value">This is the value.</param>
        public JSONItemSingle(string title, string value)
            : base(JSONItemType.Single, title)
        {
            if (value == "null")
            {
                value = string.Empty;
            }

            this.value = value;
        }

        /// <summary>
        /// Adds a string to the current value.
        /// </summary>
        /// <param name="value">This is the value to add.</param>
        public void AddToValue(string value)
        {
            this.value += value;
        }

        /// <summary>
        /// Provides a string representation of this item.
        /// </summary>
        /// <returns>Returns the contents of this object in a string.</returns>
        public override string ToString()
        {
            return string.Format("Single: {0} {1}", Title, value);
        }

        /// <summary>
        /// This tries to return a boolean value.
        /// </summary>
        /// <param name="value">This is an out value.</param>
        /// <returns>Returns true if the item is a boolean and a value is set (otherwise false).</returns>
        public bool TryGetBool(out bool value)
        {
            return bool.TryParse(this.value, out value);
        }

        /// <summary>
        /// This tries to return an integer value.
        /// </summary>
        /// <param name="value">This is an out value.</param>
        /// <returns>Returns true if the item is an integer and a value is set (otherwise false).</returns>
        public bool TryGetInt(out int value)
        {
            return int.TryParse(this.value, out value);
        }

        /// <summary>
        /// This tries to return a double value.
        /// </summary>
        /// <param name="value">This is an out value.</param>
        /// <returns>Returns true if the item is a double and a value is set (otherwise false).</returns>
        public bool TryGetDouble(out double value)
        {
            return double.TryParse(this.value, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// This tries to return a datetime value.
        /// </summary>
        /// <param name="dt">This is an out value.</param>
        /// <returns>Returns true if the item is a datetime and a value is set (otherwise false).</returns>
        public bool TryGetDateTime(out DateTime dt)
        {
            return Tools.TryParseDateTime(value, out dt);
        }
    }

    /// <summary>
    /// This class is a multi valued json item.
    /// </summary>
    public class JSONItemMulti : JSONItemBase, IJSONItemMulti
    {
        private SimpleArray<IJSONItemSingle> singleItems;
        private SimpleArray<IJSONItemMulti> multiItems;
        private SimpleArray<IJSONItemArray> arrayItems;

        /// <summary>
        /// Creates a new multi-item.
        /// </summary>
        /// <param name="title">This is the title.</param>
        public JSONItemMulti(string title)
            : base(JSONItemType.Multi, title)
        {
            singleItems = new SimpleArray<IJSONItemSingle>();
            multiItems = new SimpleArray<IJSONItemMulti>();
            arrayItems = new SimpleArray<IJSONItemArray>();
        }

        /// <summary>
        /// This adds a single item to this item and returns the item passed.
        /// </summary>
        /// <param name="item">This is the item to add.</param>
        /// <returns>Returns the item added.</returns>
        public IJSONItemSingle AddSingle(IJSONItemSingle item)
        {
            singleItems.Add(item, true);

            return item;
        }

        /// <summary>
        /// This adds a multi item to this item and returns the item passed.
        /// </summary>
        /// <param name="item">This is the item to add.</param>
        /// <returns>Returns the item added.</returns>
        public IJSONItemMulti AddMulti(IJSONItemMulti item)
        {
            multiItems.Add(item, true);

            return item;
        }

        /// <summary>
        /// This adds an array to this item and returns the item passed.
        /// </summary>
        /// <param name="item">This is the item to add.</param>
        /// <returns>Returns the item added.</returns>
        public IJSONItemArray AddArray(IJSONItemArray item)
        {
            arrayItems.Add(item, true);

            return item;
        }

        /// <summary>
        /// This tries to return a string value.
        /// </summary>
        /// <param name="title">This is the item title.</param>
        /// <param name="value">This is an out value.</param>
        /// <returns>Returns true if the item is found and a value is set (otherwise false).</returns>
        public bool TryGetString(string title, out string value)
        {
            var item = TryGetSingle(title);

            if (item != null)
            {
                value = item.Value;
                return true;
            }

            value = string.Empty;
            return false;
        }

        /// <summary>
        /// This tries to return a boolean value.
        /// </summary>
        /// <param name="title">This is the item title.</param>
        /// <param name="value">This is an out value.</param>
        /// <returns>Returns true if the item is found and a value is set (otherwise false).</returns>
        public bool TryGetBool(string title, out bool value)
        {
            var item = TryGetSingle(title);

            if (item != null)
            {
                return item.TryGetBool(out value);
            }

            value = false;
            return false;
        }
        
        /// <summary>
        /// This tries to return a integer value.
        /// </summary>
        /// <param name="title">This is the item title.</param>
        /// <param name="value">This is an out value.</param>
        /// <returns>Returns true if the item is found and a value is set (otherwise false).</returns>
        public bool TryGetInt(string title, out int value)
        {
            var item = TryGetSingle(title);

            if (item != null)
            {
                return item.TryGetInt(out value);
            }

            value = 0;
            return false;
        }
        
        /// <summary>
        /// This tries to return a double value.
        /// </summary>
        /// <param name="title">This is the item title.</param>
        /// <param name="value">This is an out value.</param>
        /// <returns>Returns true if the item is found and a value is set (otherwise false).</returns>
        public bool TryGetDouble(string title, out double value)
        {
            var item = TryGetSingle(title);

            if (item != null)
            {
                return item.TryGetDouble(out value);
            }

            value = 0.0;
            return false;
        }
        
        /// <summary>
        /// This tries to return a datetime value.
        /// </summary>
        /// <param name="title">This is the item title.</param>
        /// <param name="value">This is an out value.</param>
        /// <returns>Returns true if the item is found and a value is set (otherwise false).</returns>
        public bool TryGetDateTime(string title, out DateTime value)
        {
            var item = TryGetSingle(title);

            if (item != null)
            {
                return item.TryGetDateTime(out value);
            }

            value = DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// This tries to get a single value with a matching title.
        /// </summary>
        /// <param name="title">This is the title to match.</param>
        /// <returns>Returns the matching item if found or null otherwise.</returns>
        public IJSONItemSingle TryGetSingle(string title)
        {
            return singleItems.FirstOrDefault(i => string.Compare(i.Title, title, true) == 0);
        }

        /// <summary>
        /// This tries to get a multi value with a matching title.
        /// </summary>
        /// <param name="title">This is the title to match.</param>
        /// <returns>Returns the matching item if found or null otherwise.</returns>
        public IJSONItemMulti TryGetMulti(string title)
        {
            return multiItems.FirstOrDefault(i => string.Compare(i.Title, title, true) == 0);
        }

        /// <summary>
        /// This tries to get an array value with a matching title.
        /// </summary>
        /// <param name="title">This is the title to match.</param>
        /// <returns>Returns the matching item if found or null otherwise.</returns>
        public IJSONItemArray TryGetArray(string title)
        {
            return arrayItems.FirstOrDefault(i => string.Compare(i.Title, title, true) == 0);
        }

        /// <summary>
        /// Provides a string representation of this item.
        /// </summary>
        /// <returns>Returns the contents of this object in a string.</returns>
        public override string ToString()
        {
            return string.Format("Multi: {0}", Title);
        }

        /// <summary>
        /// True if this is an array.
        /// </summary>
        public bool IsArray { get { return false; } }
    }

    /// <summary>
    /// This class is an array json item.
    /// </summary>
    public class JSONItemArray : JSONItemBase, IJSONItemArray
    {
        private SimpleArray<IJSONItemMulti> multiItems;

        /// <summary>
        /// Creates a new multi-item.
        /// </summary>
        /// <param name="title">This is the title.</param>
        public JSONItemArray(string title)
            : base(JSONItemType.Array, title)
        {
            multiItems = new SimpleArray<IJSONItemMulti>();
        }

        /// <summary>
        /// This method cannot be used in an array.
        /// </summary>
        public IJSONItemSingle AddSingle(IJSONItemSingle item)
        {
            return item;
        }

        /// <summary>
        /// This adds a multi item to this item and returns the item passed.
        /// </summary>
        /// <param name="item">This is the item to add.</param>
        /// <returns>Returns the item added.</returns>
        public IJSONItemMulti AddMulti(IJSONItemMulti item)
        {
            multiItems.Add(item, true);

            return item;
        }

        /// <summary>
        /// This method can not be used in an array.
        /// </summary>
        public IJSONItemArray AddArray(IJSONItemArray item)
        {
            return item;
        }

        /// <summary>
        /// This is the array of items.
        /// </summary>
        public IArray<IJSONItemMulti> Items { get { return multiItems; } }

        /// <summary>
        /// Provides a string representation of this item.
        /// </summary>
        /// <returns>Returns the contents of this object in a string.</returns>
        public override string ToString()
        {
            return string.Format("Array: {0}", Title);
        }

        /// <summary>
        /// True if this is an array.
        /// </summary>
        public bool IsArray { get { return true; } }
    }
}
