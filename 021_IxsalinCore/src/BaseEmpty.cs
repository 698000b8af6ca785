/*
 * Gives public properties of the runtime object placeholder values while it is being constructed.
 * The static constructor looks up SmartHandler's generic Empty and EmptySetable methods once. The
 * instance constructor works on the derived type returned by GetType(). For each handler property
 * it closes the matching method over the property's type argument, invokes it with no arguments
 * and stores the result. Other properties are mapped through KnownTypes to fixed placeholders, and
 * a type with no listed case keeps its default value. The closed methods are cached per object in
 * two dictionaries keyed by type argument.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixsalin.Core
{
    public class BaseEmpty
    {
        static BaseEmpty()
        {
            EmptySmartHandlerMethod = typeof(SmartHandler).GetMethod("Empty");
            EmptySetableSmartHandlerMethod = typeof(SmartHandler).GetMethod("EmptySetable");
        }
        private static MethodInfo EmptySmartHandlerMethod;
        private static MethodInfo EmptySetableSmartHandlerMethod;

        /// <summary>
        /// Field initializers run before the constructor body, so these caches exist when the
        /// constructor below uses them. They belong to each object and are not shared across
        /// instances.
        /// </summary>
        private Dictionary<Type, MethodInfo> emptySmartHandlerMethods = new Dictionary<Type, MethodInfo>();
        private Dictionary<Type, MethodInfo> emptySetableSmartHandlerMethods = new Dictionary<Type, MethodInfo>();

        protected BaseEmpty()
        {
            foreach (PropertyInfo propertyInfo in GetType().GetProperties())
            {
                Type type = propertyInfo.PropertyType;

                // The setable test comes first, so a property type that implements both interfaces
                // gets the setable placeholder.
                if (Tools.TypeImplementsInterface<ISetableSmartHandler>(propertyInfo.PropertyType))
                {
                    Type genericType = Tools.GetGenericArgument(propertyInfo.PropertyType, 0);
                    MethodInfo emptySetableSmartHandlerMethod = GetEmptySetableSmartHandlerMethod(genericType);

                    object value = emptySetableSmartHandlerMethod.Invoke(this, null);
                    propertyInfo.SetValue(this, value, null);
                }
                else if (Tools.TypeImplementsInterface<ISmartHandler>(propertyInfo.PropertyType))
                {
                    Type genericType = Tools.GetGenericArgument(propertyInfo.PropertyType, 0);
                    MethodInfo emptySmartHandlerMethod = GetEmptySmartHandlerMethod(genericType);

                    object value = emptySmartHandlerMethod.Invoke(this, null);
                    propertyInfo.SetValue(this, value, null);
                }
                else
                {
                    KnownType knownType = KnownTypes.GetKnownType(type);
                    switch (knownType)
                    {
                        case KnownType.ISmartAction:
                            propertyInfo.SetValue(this, SmartAction.Empty, null);
                            break;
                        case KnownType.ISmartRangeInt:
                            propertyInfo.SetValue(this, SmartRangeInt.Empty, null);
                            break;
                        case KnownType.ISmartToggle:
                            propertyInfo.SetValue(this, new SmartToggle("Not Availble"), null);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the closed generic method on first use of a type argument and returns the cached
        /// one afterwards. For example, an ISmartHandler&lt;int&gt; property has type argument int,
        /// so Empty&lt;int&gt; is made once per object.
        /// </summary>
        private MethodInfo GetEmptySmartHandlerMethod(Type type)
        {
            MethodInfo info;
            if (emptySmartHandlerMethods.TryGetValue(type, out info))
            {
                return info;
            }

            info = EmptySmartHandlerMethod.MakeGenericMethod(type);

            emptySmartHandlerMethods.Add(type, info);


            return info;
        }

        private MethodInfo GetEmptySetableSmartHandlerMethod(Type type)
        {
            MethodInfo info;
            if (emptySetableSmartHandlerMethods.TryGetValue(type, out info))
            {
                return info;
            }

            info = EmptySetableSmartHandlerMethod.MakeGenericMethod(type);

            emptySetableSmartHandlerMethods.Add(type, info);

            return info;
        }
    }
}
