/*
 * Builds a tree of JSON items from text fed one line at a time, then copies that tree onto objects
 * by reflection. JSONFile keeps a stack of open containers with the innermost at index 0. Each
 * line opens, closes or adds to that innermost container, so every brace, bracket and key must sit
 * on its own line, as in pretty-printed JSON. JSONSetter then walks the resulting multi-item,
 * matching keys to property names and recursing into nested objects and arrays. Lines must arrive
 * in file order, because the stack and the last string item carry state from one call to the next.
 */
using System;
using System.Linq;

namespace Ixsalin.Core
{
    /// <summary>
    /// This class implements the IJSONFile interface.
    /// 
    /// To use this class:
    /// 1. Create it with an optional IArray of strings containing the file text.
    /// 2. Read from TopItem, you should find a single multi-item.
    /// 3. The multi-item has properties to return arrays, values, etc.
    /// </summary>
    public class JSONFile : IJSONFile
    {
        /// <summary>
        /// Open containers, innermost at index 0; Insert(0) pushes and RemoveAt(0) pops.
        /// </summary>
        private SimpleArray<IJSONAddable> itemStack;
        /// <summary>
        /// Set by the first '{' line; every later '{' line nests under whatever container is open.
        /// </summary>
        private JSONItemMulti topItem;
        /// <summary>
        /// Most recent key-value single, kept so that a following line with no colon can be
        /// appended to its value.
        /// </summary>
        private JSONItemSingle lastString;

        /// <summary>
        /// Creates a new JSONFile.
        /// </summary>
        /// <param name="lines">This is the optional string array containing the lines of the file.</param>
        public JSONFile(IArray<string> lines = null)
        {
            itemStack = new SimpleArray<IJSONAddable>();

            if (lines != null)
            {
                AddLines(lines);
            }
        }

        /// <summary>
        /// This adds the passed lines to this file representation.
        /// </summary>
        /// <param name="lines">This is an iArray containing the lines.</param>
        public void AddLines(IArray<string> lines)
        {
            foreach (var line in lines)
            {
                AddLine(line);
            }
        }

        /// <summary>
        /// This adds a json line to the file.
        /// </summary>
        /// <param name="line">This is the json line to add.</param>
        public void AddLine(string line)
        {
            // Trimming removes indentation so that the first character alone decides what kind of
            // line this is.
            line = line.Trim();

            if (line.Length == 0)
            {
                return;
            }

            // Only the first character is checked, so lines such as "}," and "]," also close their
            // container.
            switch (line[0])
            {
                case '{':
                    var multi = new JSONItemMulti(string.Empty);

                    if (topItem == null)
                    {
                        topItem = multi;
                    }
                    else
                    {
                        // A '{' line with no key, such as an object inside an array, is attached
                        // to the open container.
                        itemStack[0].AddMulti(multi);
                    }

                    itemStack.Insert(0, multi);
                    break;
                case '[':
                    var array = new JSONItemArray(string.Empty);

                    itemStack[0].AddArray(array);

                    itemStack.Insert(0, array);
                    break;
                case ']':
                case '}':
                    itemStack.RemoveAt(0);
                    break;
                default:
                    var colonIndex = line.IndexOf(':');

                    // Inside an array every line is taken as a scalar element, even one that holds
                    // a colon.
                    if (colonIndex < 0 || itemStack[0].IsArray)
                    {
                        if (itemStack[0].IsArray)
                        {
                            var addable = itemStack[0];

                            // For the line "\"red\"," the comma is removed and then the quotes,
                            // leaving red.
                            var element = line.TrimEnd(',').Trim();

                            if (element.Length > 1 && element[0] == '"')
                            {
                                element = element.Substring(1, element.Length - 2);
                            }

                            // Scalar elements go to the container below the array (index 1),
                            // titled with the array's name, because arrays keep only multi-items.
                            // The parent then holds one single per element under that same title,
                            // and a lookup by title returns the first.
                            itemStack[1].AddSingle(new JSONItemSingle(addable.Title, element));
                        }
                        else
                        {
                            // A line with no colon outside an array continues the last string
                            // value; it is appended as trimmed, with no separator.
                            lastString.AddToValue(line);
                        }

                        return;
                    }

                    // Assumes the key is quoted and the colon follows the closing quote: for
                    // "\"name\": 5", colonIndex is 6 and Substring(1, 4) gives name.
                    var title = line.Substring(1, colonIndex - 2);

                    var value = line.Substring(colonIndex + 1);

                    // A value ending in '[' or '{' opens a titled container that the following
                    // lines fill.
                    switch (value.Last())
                    {
                        case '[':
                            var arrayMulti = new JSONItemArray(title);

                            itemStack[0].AddArray(arrayMulti);

                            itemStack.Insert(0, arrayMulti);
                            break;
                        case '{':
                            var newMulti = new JSONItemMulti(title);

                            itemStack[0].AddMulti(newMulti);

                            itemStack.Insert(0, newMulti);
                            break;
                        default:
                            // Whitespace is trimmed first so the trailing comma is the last
                            // character and can be removed; quotes are then stripped by dropping
                            // the first and last characters.
                            value = value.Trim().TrimEnd(',');

                            if (value.Length > 1 && value[0] == '"')
                            {
                                value = value.Substring(1, value.Length - 2);
                            }

                            // Also kept in lastString for continuation lines.
                            lastString = new JSONItemSingle(title, value);

                            itemStack[0].AddSingle(lastString);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// This is the topmost item.
        /// </summary>
        public IJSONItemMulti TopItem { get { return topItem; } }
    }

    /// <summary>
    /// This class sets values from a Json file.
    /// </summary>
    public class JSONSetter
    {
        /// <summary>
        /// Creates the passed instantiable type and sets the values as per the json multi-item.
        /// </summary>
        /// <typeparam name="T">This is the type to create.</typeparam>
        /// <param name="multi">This is the json multi item.</param>
        /// <returns>This is an instance of T with values set.</returns>
        public static T Create<T>(IJSONItemMulti multi) where T : class, new()
        {
            // T needs a parameterless constructor, as the new() constraint requires.
            var instance = new T();

            var properties = ReflectionHelper.GetProperties<T>();

            SetValues(instance, properties, multi);

            return instance;
        }

        private static void SetValues(object host, System.Reflection.PropertyInfo[] properties, IJSONItemMulti multi)
        {
            foreach (var property in properties)
            {
                // Writable properties are set. Read-only ones are used only when their type
                // implements IAddable, because those are filled in place through the existing
                // instance.
                if (property.CanWrite || (property.CanRead && typeof(IAddable).IsAssignableFrom(property.PropertyType)))
                {
                    if (property.PropertyType == KnownTypes.TypeString)
                    {
                        string value;

                        // Lookups match titles without regard to case. A missing key, or a value
                        // that fails to parse, leaves the property at its current value.
                        if (multi.TryGetString(property.Name, out value))
                        {
                            property.SetValue(host, value, null);
                        }
                    }
                    else if (property.PropertyType == KnownTypes.TypeBool || property.PropertyType == KnownTypes.TypeNullBool)
                    {
                        bool value;

                        if (multi.TryGetBool(property.Name, out value))
                        {
                            // The bool boxed here is accepted by both bool and bool? properties;
                            // the same holds for the int, double and DateTime branches below.
                            property.SetValue(host, value, null);
                        }
                    }
                    else if (property.PropertyType == KnownTypes.TypeInt || property.PropertyType == KnownTypes.TypeNullInt)
                    {
                        int value;

                        if (multi.TryGetInt(property.Name, out value))
                        {
                            property.SetValue(host, value, null);
                        }
                    }
                    else if (property.PropertyType == KnownTypes.TypeDouble || property.PropertyType == KnownTypes.TypeNullDouble)
                    {
                        double value;

                        if (multi.TryGetDouble(property.Name, out value))
                        {
                            property.SetValue(host, value, null);
                        }
                    }
                    else if (property.PropertyType == KnownTypes.TypeDateTime || property.PropertyType == KnownTypes.TypeNullDateTime)
                    {
                        DateTime value;

                        if (multi.TryGetDateTime(property.Name, out value))
                        {
                            property.SetValue(host, value, null);
                        }
                    }
                    else if (property.PropertyType == KnownTypes.TypeDate || property.PropertyType == KnownTypes.TypeNullDate)
                    {
                        DateTime dt;

                        if (multi.TryGetDateTime(property.Name, out dt))
                        {
                            // Date properties receive the parsed DateTime wrapped in a new Date.
                            property.SetValue(host, new Date(dt), null);
                        }
                    }
                    else // Arrays or custom classes
                    {
                        // A non-null IAddable value is treated as a collection; a null one falls
                        // through to the nested-object branch.
                        var addable = property.GetValue(host, null) as IAddable;

                        if (addable != null)
                        {
                            var array = multi.TryGetArray(property.Name);

                            if (array != null)
                            {
                                var subProperties = ReflectionHelper.GetProperties(addable.AddType);

                                foreach (var item in array.Items)
                                {
                                    // Each array item needs AddType to have a parameterless
                                    // constructor; the new object is filled from the item before
                                    // it is passed to TryAddObject.
                                    var subInstance = Activator.CreateInstance(addable.AddType);

                                    SetValues(subInstance, subProperties, item);

                                    addable.TryAddObject(subInstance);
                                }
                            }
                        }
                        else
                        {
                            var subMulti = multi.TryGetMulti(property.Name);

                            // A nested object is built only when the key exists and the property
                            // can be assigned; otherwise the property is left as it is.
                            if (subMulti != null && property.CanWrite)
                            {
                                var subProperties = ReflectionHelper.GetProperties(property.PropertyType);

                                var subInstance = Activator.CreateInstance(property.PropertyType);

                                SetValues(subInstance, subProperties, subMulti);

                                property.SetValue(host, subInstance, null);
                            }
                        }
                    }
                }
            }
        }
    }
}
