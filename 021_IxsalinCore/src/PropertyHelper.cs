using System;
using System.Linq;
using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Finds the property that a settings editor binding reads and writes by name.
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// The public instance property of that name on the source's type. When a derived class
        /// hides a base property with 'new', the most derived one is given; a property that is
        /// only declared by one of the type's interfaces is found there.
        /// </summary>
        /// <exception cref="ArgumentException">the source has no such property</exception>
        public static PropertyInfo GetPropertyInfo(object source, string property)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (string.IsNullOrEmpty(property))
            {
                throw new ArgumentException("No property name given", "property");
            }

            Type type = source.GetType();
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;

            for (Type t = type; t != null; t = t.BaseType)
            {
                var declared = t.GetProperty(property, flags | BindingFlags.DeclaredOnly);
                if (declared != null && declared.GetIndexParameters().Length == 0)
                {
                    return declared;
                }
            }

            var fromInterface = type.GetInterfaces()
                .Select(i => i.GetProperty(property, flags))
                .FirstOrDefault(p => p != null && p.GetIndexParameters().Length == 0);
            if (fromInterface != null)
            {
                return fromInterface;
            }

            throw new ArgumentException(string.Format("{0} has no property {1}", type.Name, property), "property");
        }
    }
}
