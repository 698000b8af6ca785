/*
 * Caches each type's public properties in a static dictionary.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixsalin.Core
{
    public class ReflectionHelper
    {
        static ReflectionHelper()
        {
           types = new Dictionary<Type, PropertyInfo[]>();
        }

        public static PropertyInfo[] GetProperties<T>()
        {
            return GetProperties(typeof (T));
        }

        /// <summary>
        /// The first call for a type calls GetProperties and stores the result. Later calls return
        /// that same array instance, so any change a caller makes to it is seen by every caller.
        /// </summary>
        public static PropertyInfo[] GetProperties(Type type)
        {
            PropertyInfo[] infos;
            if (types.TryGetValue(type, out infos))
            {
                return infos;
            }
            infos = type.GetProperties();
            types.Add(type, infos);
            return infos;
        }

        private static Dictionary<Type, PropertyInfo[]> types;
    }
}
