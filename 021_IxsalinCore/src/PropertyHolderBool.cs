using System.Reflection;
using System.Xml.Linq;
using System.Xml;

namespace Ixsalin.Core
{
    public class PropertyHolderBool : PropertyHolderBase, IPropertyHolder
    {
        /// <summary>
        /// Wrap a property info.
        /// </summary>
        public PropertyHolderBool( PropertyInfo propertyInfo ) :
            base( propertyInfo )
        { }
        /// <summary>
        /// Write to XML.
        /// </summary>
        public void WriteToXML( XmlWriter writer, object host )
        {
            PropertyHolderBase.WriteStruct<bool>( this, writer, host );
        }
        /// <summary>
        /// Read from XML.
        /// </summary>
        public void ReadFromXML( XElement element, object host )
        {
            PropertyHolderBase.TryReadBool( this, element, host );
        }
        /// <summary>
        /// Write a structure.
        /// </summary>
        public void WriteToBytes( SimpleArray<byte> bytes, object host )
        {
            PropertyHolderBase.WriteStruct<bool>( this, bytes, host );
        }
    }
}
