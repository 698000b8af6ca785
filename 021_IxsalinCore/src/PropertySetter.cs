using System.Linq;
using System.Reflection;

namespace Ixsalin.Core
{
    public class PropertySetter
    {
        /// <summary>
        /// Sets the specified PropertyInfo properties.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="toSet">To set.</param>
        public static void SetProperties(object host, object toSet)
        {
            // May be a Common
            var properties = host.GetType().GetProperties();
            // May not be common to the properties
            var setProperties = toSet.GetType().GetProperties();

            for (var i = 0; i < setProperties.Length; i++)
            {
                var toSetProperty = (setProperties[i]);
                var first = properties.FirstOrDefault(p => p.Name == toSetProperty.Name);
                if (first == null) continue;
                if (first.CanWrite && !first.PropertyType.IsAssignableFrom(toSetProperty.PropertyType)) continue;
                if (first.CanWrite)
                {
                    first.SetValue(host, toSetProperty.GetValue(toSet, null), null);
                }
                else
                {
                    // lets attempt to see if the member is settable
                    var propertySettable = first.GetValue(host, null) as IPropertySettable;
                    if (propertySettable == null)
                    {
                        continue;
                    }
                    propertySettable.SetFrom(toSetProperty.GetValue(toSet, null));
                }
            }
        }
    }
}
