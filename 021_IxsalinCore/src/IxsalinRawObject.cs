/*
 * Holds a tree of named entries in three dictionaries: string values, nested objects and arrays of
 * objects. It can be filled by reflecting over any object, or built up with AddValue, AddSub and
 * AddArray as object-construction skeletons are. The typed getters parse stored strings on demand
 * and report absence or bad format through their bool result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixsalin.Core
{
    public class IxsalinRawObject : IIxsalinRawObject
    {
        Dictionary<string, IIxsalinRawObjectValue> values;
        Dictionary<string, IIxsalinRawObjectSub> subItems;
        Dictionary<string, IIxsalinRawObjectArray> arrays;

        /// <summary>
        /// Passing an object fills the dictionaries from its public properties; passing null leaves
        /// an empty object.
        /// </summary>
        public IxsalinRawObject(object obj = null)
        {
            values = new Dictionary<string, IIxsalinRawObjectValue>();
            subItems = new Dictionary<string, IIxsalinRawObjectSub>();
            arrays = new Dictionary<string, IIxsalinRawObjectArray>();

            Set(obj);
        }

        void Set(object obj)
        {
            if (obj == null)
            {
                return;
            }

            var properties = ReflectionHelper.GetProperties(obj.GetType());
            foreach (var property in properties)
            {
                // Properties of type Type are skipped entirely.
                if (property.PropertyType == typeof(Type))
                {
                    continue;
                }

                var value = property.GetValue(obj, null);
                var title = property.Name;

                // Known struct values are stored via ToString, and a null value becomes an empty
                // string.
                if (KnownTypes.IsKnownStruct(property.PropertyType))
                {
                    if (value == null)
                    {
                        values.Add(title, new IxsalinRawObjectValue(title, string.Empty));
                    }
                    else
                    {
                        values.Add(title, new IxsalinRawObjectValue(title, value.ToString()));
                    }
                    continue;
                }

                // Class and interface properties that implement IEnumerable become arrays with one
                // raw object per item, built recursively; a null collection adds nothing, so its
                // title is absent afterwards.
                if (property.PropertyType.IsClass || property.PropertyType.IsInterface)
                {
                    var interfaces = property.PropertyType.GetInterfaces();
                    if (interfaces.Contains(typeof(System.Collections.IEnumerable)))
                    {
                        var enumerable = value as System.Collections.IEnumerable;
                        if (enumerable != null)
                        {
                            var itemList = new PublicArray<IIxsalinRawObject, IxsalinRawObject>();
                            arrays.Add(title, new IxsalinRawObjectArray(title, itemList));

                            foreach (var item in enumerable)
                            {
                                itemList.Add(new IxsalinRawObject(item));
                            }
                        }
                        continue;
                    }

                    // Any other class value becomes a sub entry even when null, because new
                    // IxsalinRawObject(null) is simply empty; a null property therefore reads back
                    // as an empty object rather than a missing one.
                    subItems.Add(property.Name, new IxsalinRawObjectSub(title, new IxsalinRawObject(value)));
                    continue;
                }

                // All remaining value types fall back to ToString.
                values.Add(property.Name, new IxsalinRawObjectValue(title, value == null ? string.Empty : value.ToString()));
            }
        }

        public void AddValue(string title, string value)
        {
            // Dictionary.Add throws if the title already exists among the values; subs and arrays
            // live in separate dictionaries, so one title may appear once in each.
            values.Add(title, new IxsalinRawObjectValue(title, value));
        }

        public IxsalinRawObject AddSub(string title)
        {
            IxsalinRawObject result = new IxsalinRawObject();
            subItems.Add(title, new IxsalinRawObjectSub(title, result));
            return result;
        }

        /// <summary>
        /// Registers an empty array under the title and returns its SimpleArray view for the caller
        /// to fill.
        /// </summary>
        public SimpleArray<IxsalinRawObject> AddArray(string title)
        {
            PublicArray<IIxsalinRawObject, IxsalinRawObject> result =
                new PublicArray<IIxsalinRawObject, IxsalinRawObject>();
            arrays.Add(title, new IxsalinRawObjectArray(title, result));
            return result.SimpleArray;
        }

        /// <summary>
        /// A missing title gives an empty string, which cannot be told apart from a stored empty
        /// value.
        /// </summary>
        public string GetString(string title)
        {
            string result;
            if (!TryGetValue(title, out result))
            {
                return string.Empty;
            }

            return result;
        }

        public bool TryGetBool(string title, out bool value)
        {
            string valueStr;
            if (!TryGetValue(title, out valueStr))
            {
                value = false;
                return false;
            }

            // bool.TryParse accepts True or False in any case, matching what bool.ToString wrote
            // in Set; e.g. "yes" fails and leaves value false.
            return bool.TryParse(valueStr, out value);
        }

        public bool TryGetInt(string title, out int value)
        {
            string valueStr;
            if (!TryGetValue(title, out valueStr))
            {
                value = 0;
                return false;
            }

            // Non-integral text fails, e.g. "1.5" returns false with value 0.
            return int.TryParse(valueStr, out value);
        }

        public bool TryGetDouble(string title, out double value)
        {
            string valueStr;
            if (!TryGetValue(title, out valueStr))
            {
                value = 0;
                return false;
            }

            return double.TryParse(valueStr, out value);
        }

        public bool TryGetDateTime(string title, out DateTime value)
        {
            string valueStr;
            if (!TryGetValue(title, out valueStr))
            {
                value = DateTime.MinValue;
                return false;
            }

            return Tools.TryParseDateTime(valueStr, out value);
        }

        /// <summary>
        /// A date is parsed as a full DateTime and then wrapped, so any failure yields Date.Zero
        /// and false.
        /// </summary>
        public bool TryGetDate(string title, out Date value)
        {
            string valueStr;
            if (!TryGetValue(title, out valueStr))
            {
                value = Date.Zero;
                return false;
            }

            DateTime dateTime;
            if (!Tools.TryParseDateTime(valueStr, out dateTime))
            {
                value = Date.Zero;
                return false;
            }

            value = new Date(dateTime);
            return true;
        }

        /// <summary>
        /// Shared lookup for the typed getters; only the values dictionary is searched, so a title
        /// held only as a sub or array reads as missing.
        /// </summary>
        bool TryGetValue(string title, out string str)
        {
            IIxsalinRawObjectValue value;
            if (!values.TryGetValue(title, out value))
            {
                str = string.Empty;
                return false;
            }

            str = value.Value;
            return true;
        }

        /// <summary>
        /// Returns null for an unknown title, which SubClassPropertySetter turns into a null
        /// property.
        /// </summary>
        public IIxsalinRawObject GetSub(string title)
        {
            IIxsalinRawObjectSub result;
            if (subItems.TryGetValue(title, out result))
            {
                return result.Value;
            }

            return null;
        }

        public IArray<IIxsalinRawObject> GetArray(string title)
        {
            IIxsalinRawObjectArray result;
            if (arrays.TryGetValue(title, out result))
            {
                return result.Value;
            }

            return null;
        }

        /// <summary>
        /// These return live views over the dictionaries, enumerated in dictionary order.
        /// </summary>
        public IEnumerable<IIxsalinRawObjectValue> Values
        {
            get { return values.Values; }
        }

        public IEnumerable<IIxsalinRawObjectSub> SubItems
        {
            get { return subItems.Values; }
        }

        public IEnumerable<IIxsalinRawObjectArray> Arrays
        {
            get { return arrays.Values; }
        }
    }

    /// <summary>
    /// Immutable title and value pair; the Sub and Array classes below follow the same pattern,
    /// with a nested object or a list as the value.
    /// </summary>
    public class IxsalinRawObjectValue : IIxsalinRawObjectValue
    {
        public IxsalinRawObjectValue(string title, string value)
        {
            Title = title;
            Value = value;
        }

        public string Title
        {
            get;
            private set;
        }

        public string Value
        {
            get;
            private set;
        }
    }

    public class IxsalinRawObjectSub : IIxsalinRawObjectSub
    {
        public IxsalinRawObjectSub(string title, IxsalinRawObject value)
        {
            Title = title;
            Value = value;
        }

        public string Title
        {
            get;
            private set;
        }

        public IxsalinRawObject Value
        {
            get;
            private set;
        }
    }

    public class IxsalinRawObjectArray : IIxsalinRawObjectArray
    {
        public IxsalinRawObjectArray(string title, PublicArray<IIxsalinRawObject, IxsalinRawObject> value)
        {
            Title = title;
            Value = value;
        }

        public string Title
        {
            get;
            private set;
        }


        public PublicArray<IIxsalinRawObject, IxsalinRawObject> Value
        {
            get;
            private set;
        }
    }
}
