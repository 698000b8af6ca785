using System;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Ixsalin.Core
{
    /// <summary>
    /// Saves one property of a host to XML or bytes and reads it back.
    /// </summary>
    public interface IPropertyHolder
    {
        void WriteToXML(XmlWriter writer, object host);
        void ReadFromXML(XElement element, object host);
        void WriteToBytes(SimpleArray<byte> bytes, object host);
    }

    public delegate bool TryParseHandler<T>(string text, out T value);

    public class PropertyHolderBase
    {
        private readonly PropertyInfo propertyInfo;

        protected PropertyHolderBase(PropertyInfo propertyInfo)
        {
            this.propertyInfo = propertyInfo;
        }

        public string Name
        {
            get { return propertyInfo.Name; }
        }

        protected T GetValue<T>(object host)
        {
            return (T)propertyInfo.GetValue(host, null);
        }

        private bool TrySetValue(object host, object value)
        {
            if (!propertyInfo.CanWrite)
                return false;

            propertyInfo.SetValue(host, value, null);
            return true;
        }

        private static string ReadElement(PropertyHolderBase holder, XElement element)
        {
            var child = element.Element(holder.Name);
            return child != null ? child.Value : null;
        }

        public static void WriteStruct<T>(PropertyHolderBase holder, XmlWriter writer, object host) where T : struct
        {
            writer.WriteElementString(holder.Name, holder.GetValue<T>(host).ToString());
        }

        public static void WriteStruct<T>(PropertyHolderBase holder, SimpleArray<byte> bytes, object host) where T : struct
        {
            BytesHelper.Add(holder.GetValue<T>(host), bytes);
        }

        public static void WriteGUID(PropertyHolderBase holder, XmlWriter writer, object host)
        {
            writer.WriteElementString(holder.Name, holder.GetValue<Guid>(host).ToString());
        }

        public static void WriteGUID(PropertyHolderBase holder, SimpleArray<byte> bytes, object host)
        {
            BytesHelper.AddString(holder.GetValue<Guid>(host).ToString(), bytes);
        }

        public static void WriteString(PropertyHolderBase holder, XmlWriter writer, object host)
        {
            writer.WriteElementString(holder.Name, holder.GetValue<string>(host) ?? string.Empty);
        }

        public static void WriteString(PropertyHolderBase holder, SimpleArray<byte> bytes, object host)
        {
            BytesHelper.AddString(holder.GetValue<string>(host) ?? string.Empty, bytes);
        }

        public static bool TryReadBool(PropertyHolderBase holder, XElement element, object host)
        {
            bool value;
            return bool.TryParse(ReadElement(holder, element), out value) && holder.TrySetValue(host, value);
        }

        public static bool TryReadGUID(PropertyHolderBase holder, XElement element, object host)
        {
            Guid value;
            return Guid.TryParse(ReadElement(holder, element), out value) && holder.TrySetValue(host, value);
        }

        public static bool TryReadString(PropertyHolderBase holder, XElement element, object host)
        {
            var value = ReadElement(holder, element);
            return value != null && holder.TrySetValue(host, value);
        }
    }

    /// <summary>
    /// Saves the value of a settable smart handler held by a property.
    /// </summary>
    public class SmartPropertyHolderBase<T> : PropertyHolderBase
    {
        private readonly TryParseHandler<T> parse;

        protected SmartPropertyHolderBase(PropertyInfo propertyInfo, TryParseHandler<T> parse)
            : base(propertyInfo)
        {
            this.parse = parse;
        }

        public virtual void WriteToXML(XmlWriter writer, object host)
        {
            var handler = GetValue<ISmartHandler<T>>(host);
            if (handler != null && handler.Value != null)
                writer.WriteElementString(Name, handler.Value.ToString());
        }

        public void ReadFromXML(XElement element, object host)
        {
            var handler = GetValue<ISmartHandler<T>>(host) as ISetableSmartHandler<T>;
            var child = element.Element(Name);
            T value;
            if (handler != null && child != null && parse(child.Value, out value))
                handler.Value = value;
        }

        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            var handler = GetValue<ISmartHandler<T>>(host);
            if (handler != null)
                BytesHelper.Add(handler.Value, bytes);
        }
    }
}
