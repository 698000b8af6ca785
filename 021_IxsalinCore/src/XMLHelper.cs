using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Ixsalin.Core
{
    /// <summary>
    /// Saves the public properties of an object to an XML file and reads them back: plain values,
    /// the values of settable smart handlers and smart ranges, and, when recursive, the properties
    /// of the Ixsalin objects it holds (such as its directories).
    /// </summary>
    public static class XMLHelper
    {
        private const int MaxDepth = 4;

        public static void SaveToXML<T>(string file, T host)
        {
            SaveToXML(typeof(T), file, typeof(T).Name, host, true);
        }

        public static void SaveToXML<T>(string file, string name, T host)
        {
            SaveToXML(typeof(T), file, name, host, true);
        }

        /// <param name="type">The type whose properties are saved (the host's own type or one of its interfaces)</param>
        /// <param name="recursive">Save the properties of the Ixsalin objects that the host holds too</param>
        public static void SaveToXML(Type type, string file, string name, object host, bool recursive = true,
            List<Type> ignoreTypes = null, List<string> ignoreProps = null)
        {
            var root = new XElement(name);
            AddProperties(root, type, host, recursive, 0, ignoreTypes, ignoreProps);

            Tools.CreateDirectoryForFile(file);
            new XDocument(root).Save(file);
        }

        public static bool ReadFromXML<T>(string file, T host)
        {
            return ReadFromXML(typeof(T), file, typeof(T).Name, host);
        }

        public static bool ReadFromXML<T>(string file, string name, T host)
        {
            return ReadFromXML(typeof(T), file, name, host);
        }

        /// <summary>
        /// Sets the host's properties from the file; false when there is no such file or element.
        /// </summary>
        public static bool ReadFromXML(Type type, string file, string name, object host)
        {
            var root = Load(file, name);
            if (root == null || host == null)
                return false;

            ReadProperties(root, type, host, 0);
            return true;
        }

        public static void SaveListToXML<T>(SimpleArray<T> list, string file, string name)
        {
            var root = new XElement(name);
            foreach (var item in list)
            {
                var element = new XElement("Item");
                if (IsValue(typeof(T)))
                    element.Value = ToText(item);
                else if (item != null)
                {
                    element.SetAttributeValue("Type", item.GetType().AssemblyQualifiedName);
                    AddProperties(element, item.GetType(), item, true, 0, null, null);
                }
                root.Add(element);
            }

            Tools.CreateDirectoryForFile(file);
            new XDocument(root).Save(file);
        }

        public static bool ReadListFromXML<T>(SimpleArray<T> list, string file, string name)
        {
            var root = Load(file, name);
            if (root == null)
                return false;

            list.Clear();
            foreach (var element in root.Elements("Item"))
            {
                if (IsValue(typeof(T)))
                {
                    object value;
                    if (TryParse(typeof(T), element.Value, out value))
                        list.Add((T)value, false);
                    continue;
                }

                var typeName = (string)element.Attribute("Type");
                var itemType = typeName != null ? Type.GetType(typeName) : typeof(T);
                if (itemType == null || itemType.IsAbstract || itemType.GetConstructor(Type.EmptyTypes) == null)
                    continue;

                var item = Activator.CreateInstance(itemType);
                ReadProperties(element, itemType, item, 0);
                list.Add((T)item, false);
            }
            list.FireUpdated();
            return true;
        }

        private static XElement Load(string file, string name)
        {
            if (!File.Exists(file))
                return null;

            try
            {
                var root = XDocument.Load(file).Root;
                return root != null && root.Name == name ? root : null;
            }
            catch (XmlException e)
            {
                CrashReporter.WriteException("XMLHelper-Load", e);
                return null;
            }
        }

        private static IEnumerable<PropertyInfo> GetProperties(Type type)
        {
            var types = new List<Type> { type };
            if (type.IsInterface)
                types.AddRange(type.GetInterfaces());

            return types
                .SelectMany(t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .GroupBy(p => p.Name)
                .Select(g => g.First());
        }

        private static void AddProperties(XElement parent, Type type, object host, bool recursive, int depth,
            List<Type> ignoreTypes, List<string> ignoreProps)
        {
            foreach (var property in GetProperties(type))
            {
                if (ignoreProps != null && ignoreProps.Contains(property.Name))
                    continue;
                if (ignoreTypes != null && ignoreTypes.Contains(property.PropertyType))
                    continue;

                object value;
                try
                {
                    value = property.GetValue(host, null);
                }
                catch (Exception)
                {
                    continue;
                }

                var element = ToElement(property, host, value, recursive, depth, ignoreTypes, ignoreProps);
                if (element != null)
                    parent.Add(element);
            }
        }

        private static XElement ToElement(PropertyInfo property, object host, object value, bool recursive, int depth,
            List<Type> ignoreTypes, List<string> ignoreProps)
        {
            var holder = CreateHolder(property);
            if (holder != null)
            {
                var document = new XDocument();
                using (var writer = document.CreateWriter())
                {
                    writer.WriteStartElement("Holder");
                    holder.WriteToXML(writer, host);
                    writer.WriteEndElement();
                }
                return document.Root.Elements().FirstOrDefault();
            }

            var type = property.PropertyType;
            if (IsValue(type))
                return property.CanWrite ? new XElement(property.Name, ToText(value)) : null;

            if (value == null)
                return null;

            object target;
            var inner = GetInnerValue(value, out target);
            if (inner != null)
                return new XElement(property.Name, ToText(inner.GetValue(target, null)));

            if (recursive && depth < MaxDepth && IsSettingsObject(type))
            {
                var element = new XElement(property.Name);
                AddProperties(element, value.GetType(), value, true, depth + 1, ignoreTypes, ignoreProps);
                return element;
            }
            return null;
        }

        private static void ReadProperties(XElement parent, Type type, object host, int depth)
        {
            foreach (var property in GetProperties(type))
            {
                var element = parent.Element(property.Name);
                if (element == null)
                    continue;

                try
                {
                    ReadProperty(parent, element, property, host, depth);
                }
                catch (Exception e)
                {
                    CrashReporter.WriteException(string.Format("XMLHelper-Read-{0}", property.Name), e);
                }
            }
        }

        private static void ReadProperty(XElement parent, XElement element, PropertyInfo property, object host, int depth)
        {
            var holder = CreateHolder(property);
            if (holder != null)
            {
                holder.ReadFromXML(parent, host);
                return;
            }

            object value;
            var type = property.PropertyType;
            if (IsValue(type))
            {
                if (property.CanWrite && TryParse(type, element.Value, out value))
                    property.SetValue(host, value, null);
                return;
            }

            var current = property.GetValue(host, null);
            if (current == null)
                return;

            object target;
            var inner = GetInnerValue(current, out target);
            if (inner != null)
            {
                if (TryParse(inner.PropertyType, element.Value, out value))
                    inner.SetValue(target, value, null);
                return;
            }

            if (depth < MaxDepth && IsSettingsObject(type))
                ReadProperties(element, current.GetType(), current, depth + 1);
        }

        private static IPropertyHolder CreateHolder(PropertyInfo property)
        {
            var type = property.PropertyType;
            if (type == typeof(bool)) return property.CanWrite ? new PropertyHolderBool(property) : null;
            if (type == typeof(string)) return property.CanWrite ? new PropertyHolderString(property) : null;
            if (type == typeof(Guid)) return property.CanWrite ? new PropertyHolderGUID(property) : null;
            if (type == typeof(ISmartRangeDouble)) return new PropertyHolderSmartRangeDouble(property);
            if (type == typeof(ISetableSmartHandler<bool>)) return new SmartPropertyHolderBool(property);
            if (type == typeof(ISetableSmartHandler<DateTime>)) return new SmartPropertyHolderDateTime(property);
            if (type == typeof(ISetableSmartHandler<double>)) return new SmartPropertyHolderDouble(property);
            if (type == typeof(ISetableSmartHandler<int>)) return new SmartPropertyHolderInt(property);
            if (type == typeof(ISetableSmartHandler<string>)) return new SmartPropertyHolderString(property);
            if (type == typeof(ISetableSmartHandler<TimeSpan>)) return new SmartPropertyHolderTimeSpan(property);
            return null;
        }

        /// <summary>
        /// The settable value inside a smart handler or a smart range, when the object is one;
        /// target is the handler that holds it.
        /// </summary>
        private static PropertyInfo GetInnerValue(object value, out object target)
        {
            target = value;
            var rangeType = FindGeneric(value.GetType(), typeof(ISmartRangeBase<>));
            if (rangeType != null)
                target = rangeType.GetProperty("Value").GetValue(value, null);

            if (target == null)
                return null;

            var handlerType = FindGeneric(target.GetType(), typeof(ISetableSmartHandler<>));
            if (handlerType != null && IsValue(handlerType.GetGenericArguments()[0]))
                return handlerType.GetProperty("Value");
            return null;
        }

        private static Type FindGeneric(Type type, Type generic)
        {
            return type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == generic);
        }

        private static bool IsSettingsObject(Type type)
        {
            // The suite's own objects: Ixsalin's, and those of the programs built on it.
            return (type.IsInterface || type.IsClass)
                && (type.Namespace != null && type.Namespace.StartsWith("Ixsalin")
                    || type.Assembly.GetReferencedAssemblies().Any(a => a.Name == typeof(XMLHelper).Assembly.GetName().Name))
                && !typeof(ISmartHandler).IsAssignableFrom(type)
                && !typeof(ISmartAction).IsAssignableFrom(type)
                && !typeof(ISmartToggle).IsAssignableFrom(type)
                && !typeof(IEnumerable).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type);
        }

        private static bool IsValue(Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            return underlying.IsPrimitive || underlying.IsEnum || underlying == typeof(string) || underlying == typeof(decimal)
                || underlying == typeof(DateTime) || underlying == typeof(TimeSpan) || underlying == typeof(Guid);
        }

        private static string ToText(object value)
        {
            return value == null ? string.Empty : TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
        }

        private static bool TryParse(Type type, string text, out object value)
        {
            value = null;
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null && string.IsNullOrEmpty(text))
                return true;

            try
            {
                value = TypeDescriptor.GetConverter(underlying ?? type).ConvertFromInvariantString(text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
