/*
 * Builds objects of a given type from IIxsalinRawObject trees, and builds empty template trees for
 * a type, using reflection. ObtainConstructor caches one constructor per type in a static
 * dictionary. Each constructor holds one setter per writable property whose KnownType it handles,
 * chosen once when the constructor is built. CreateObjectFromRaw creates the instance and lets
 * every setter read its property's entry by property name, recursing through cached constructors
 * for nested classes and array items. AddToSkeleton walks the same setters, so a skeleton has
 * exactly the entries that object creation reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

namespace Ixsalin.Core
{
    public class IxsalinObjectConstructor
    {
        /// <summary>
        /// Each setter both copies one property from a raw object onto a target instance and writes
        /// that property's placeholder into a skeleton.
        /// </summary>
        private interface IPropertySetter
        {
            void SetValue(object result, IIxsalinRawObject rawObject);
            void AddToSkeleton(IxsalinRawObject skeleton);
        }

        private class PropertySetterBase
        {
            protected PropertyInfo property;

            public PropertySetterBase(PropertyInfo property)
            {
                this.property = property;
            }

            /// <summary>
            /// Scalar properties appear in a skeleton as a value holding an empty string; the
            /// nested-object and array setters override this.
            /// </summary>
            public virtual void AddToSkeleton(IxsalinRawObject skeleton)
            {
                skeleton.AddValue(property.Name, string.Empty);
            }
        }

        private class StringPropertySetter : PropertySetterBase, IPropertySetter
        {
            public StringPropertySetter(PropertyInfo property) : base(property) { }

            public void SetValue(object result, IIxsalinRawObject rawObject)
            {
                // With IxsalinRawObject, a missing entry yields an empty string rather than null,
                // so the property is always overwritten.
                property.SetValue(result, rawObject.GetString(property.Name), null);
            }
        }

        private class BoolPropertySetter : PropertySetterBase, IPropertySetter
        {
            bool isNullable;

            public BoolPropertySetter(PropertyInfo property, bool isNullable) :
                base(property)
            {
                this.isNullable = isNullable;
            }

            /// <summary>
            /// An entry that is absent or fails to parse sets null on a bool? property and false on
            /// a bool property, so a previous value never survives.
            /// </summary>
            public void SetValue(object result, IIxsalinRawObject rawObject)
            {
                bool value;
                if (rawObject.TryGetBool(property.Name, out value))
                {
                    property.SetValue(result, value, null);
                    return;
                }

                if (isNullable)
                {
                    property.SetValue(result, null, null);
                }
                else
                {
                    property.SetValue(result, false, null);
                }
            }
        }

        private class EnumPropertySetter : PropertySetterBase, IPropertySetter
        {
            bool isNullable;

            public EnumPropertySetter(PropertyInfo property, bool isNullable) :
                base(property)
            {
                this.isNullable = isNullable;
            }

            public void SetValue(object result, IIxsalinRawObject rawObject)
            {
                // Name matching ignores case, e.g. "red" parses to a member named Red; an
                // unrecognised name makes Enum.Parse throw, which aborts construction of the whole
                // object.
                var stringValue = rawObject.GetString(property.Name);
                if (!string.IsNullOrEmpty(stringValue))
                {
                    // Unwrapping a nullable enum lets the same parse serve both the nullable and
                    // the plain property kind.
                    var enumType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    object value = Enum.Parse(enumType, stringValue, true);
                    property.SetValue(result, value, null);
                    return;
                }

                // Unlike the other scalar setters, an empty or missing entry leaves a non-nullable
                // enum property untouched instead of resetting it.
                if (isNullable)
                {
                    property.SetValue(result, null, null);
                }
            }
        }

        private class IntPropertySetter : PropertySetterBase, IPropertySetter
        {
            bool isNullable;

            public IntPropertySetter(PropertyInfo property, bool isNullable) :
                base(property)
            {
                this.isNullable = isNullable;
            }

            /// <summary>
            /// Absent or unparsable entries become null for int? properties and 0 for int
            /// properties, e.g. "12x" gives 0.
            /// </summary>
            public void SetValue(object result, IIxsalinRawObject rawObject)
            {
                int value;
                if (rawObject.TryGetInt(property.Name, out value))
                {
                    property.SetValue(result, value, null);
                    return;
                }

                if (isNullable)
                {
                    property.SetValue(result, null, null);
                }
                else
                {
                    property.SetValue(result, 0, null);
                }
            }
        }

        private class DoublePropertySetter : PropertySetterBase, IPropertySetter
        {
            bool isNullable;

            public DoublePropertySetter(PropertyInfo property, bool isNullable) :
                base(property)
            {
                this.isNullable = isNullable;
            }

            /// <summary>
            /// Same fallback rule as the int setter, with 0.0 as the non-nullable default.
            /// </summary>
            public void SetValue(object result, IIxsalinRawObject rawObject)
            {
                double value;
                if (rawObject.TryGetDouble(property.Name, out value))
                {
                    property.SetValue(result, value, null);
                    return;
                }

                if (isNullable)
                {
                    property.SetValue(result, null, null);
                }
                else
                {
                    property.SetValue(result, (double)0, null);
                }
            }
        }

        private class DateTimePropertySetter : PropertySetterBase, IPropertySetter
        {
            bool isNullable;

            public DateTimePropertySetter(PropertyInfo property, bool isNullable) :
                base(property)
            {
                this.isNullable = isNullable;
            }

            /// <summary>
            /// Falls back to null for a nullable property and to DateTime.MinValue otherwise;
            /// parsing goes through Tools.TryParseDateTime.
            /// </summary>
            public void SetValue(object result, IIxsalinRawObject rawObject)
            {
                DateTime value;
                if (rawObject.TryGetDateTime(property.Name, out value))
                {
                    property.SetValue(result, value, null);
                    return;
                }

                if (isNullable)
                {
                    property.SetValue(result, null, null);
                }
                else
                {
                    property.SetValue(result, DateTime.MinValue, null);
                }
            }
        }

        private class DatePropertySetter : PropertySetterBase, IPropertySetter
        {
            bool isNullable;

            public DatePropertySetter(PropertyInfo property, bool isNullable) :
                base(property)
            {
                this.isNullable = isNullable;
            }

            /// <summary>
            /// Dates are read as a DateTime string and wrapped in Date; Date.Zero is the
            /// non-nullable fallback.
            /// </summary>
            public void SetValue(object result, IIxsalinRawObject rawObject)
            {
                Date value;
                if (rawObject.TryGetDate(property.Name, out value))
                {
                    property.SetValue(result, value, null);
                    return;
                }

                if (isNullable)
                {
                    property.SetValue(result, null, null);
                }
                else
                {
                    property.SetValue(result, Date.Zero, null);
                }
            }
        }

        private class SubClassPropertySetter : PropertySetterBase, IPropertySetter
        {
            IxsalinObjectConstructor constructor;

            public SubClassPropertySetter(PropertyInfo property) :
                base(property)
            {
                // The nested constructor is obtained while this setter is built, so a type
                // containing itself gets back the already registered, partly built constructor
                // instead of recursing forever.
                constructor = ObtainConstructor(property.PropertyType);
            }

            public override void AddToSkeleton(IxsalinRawObject skeleton)
            {
                IxsalinRawObject sub = skeleton.AddSub(property.Name);
                constructor.AddToSkeleton(sub);
            }

            public void SetValue(object result, IIxsalinRawObject rawObject)
            {
                // A missing sub entry sets the property to null; otherwise a newly built nested
                // instance replaces whatever the property held.
                var subItem = rawObject.GetSub(property.Name);
                if (subItem == null)
                {
                    property.SetValue(result, null, null);
                    return;
                }

                object subValue = constructor.CreateObjectFromRaw(subItem);
                property.SetValue(result, subValue, null);
            }
        }
        
        private class ArrayPropertySetter : PropertySetterBase, IPropertySetter
        {
            MethodInfo addMethod;
            IxsalinObjectConstructor itemConstructor;
            object[] arguments;

            public ArrayPropertySetter(PropertyInfo property, bool isPublicArray) :
                base(property)
            {
                var args = property.PropertyType.GetGenericArguments();
                // For a PublicArray the item type is the second generic argument, e.g.
                // PublicArray<IIxsalinRawObject, IxsalinRawObject> yields IxsalinRawObject; a
                // plain array uses its first argument.
                if (isPublicArray)
                {
                    if (args.Length < 2)
                    {
                        throw new Exception("ArrayPropertySetter - Doesn't have correct arguments! PublicArray");
                    }
                    itemConstructor = ObtainConstructor(args[1]);
                }
                else
                {
                    if (args.Length < 1)
                    {
                        throw new Exception("ArrayPropertySetter - Doesn't have correct arguments! SimpleArray");
                    }
                    itemConstructor = ObtainConstructor(args[0]);
                }

                var methods = property.PropertyType.GetMethods();
                // The add method must take exactly one parameter whose type equals the item type;
                // a base-type or interface parameter does not match, and finding no match throws
                // while the setter is being built.
                addMethod = property.PropertyType.GetMethods().
                    Where(m => m.Name == "Add").
                    Where(m => m.GetParameters().Count() == 1).
                    Where(m => m.GetParameters()[0].ParameterType == itemConstructor.Type).
                    FirstOrDefault();
                if (addMethod == null)
                {
                    throw new Exception("ArrayPropertySetter - Cannot find add method!");
                }

                // One argument buffer is allocated here and reused for every Add invocation in
                // SetValue.
                arguments = new object[1];
            }

            public void SetValue(object result, IIxsalinRawObject rawObject)
            {
                // An existing collection is kept and items are appended to it; only a null
                // property gets a fresh instance, which needs a parameterless constructor.
                object newResult = property.GetValue(result, null);
                if (newResult == null)
                {
                    newResult = Activator.CreateInstance(property.PropertyType);
                    property.SetValue(result, newResult, null);
                }

                // When the raw object has no such array, the property still ends up non-null but
                // empty.
                var rawArray = rawObject.GetArray(property.Name);
                if (rawArray == null)
                {
                    return;
                }

                foreach (var item in rawArray)
                {
                    arguments[0] = itemConstructor.CreateObjectFromRaw(item);
                    addMethod.Invoke(newResult, arguments);
                }
            }

            public override void AddToSkeleton(IxsalinRawObject skeleton)
            {
                // The skeleton array holds one template item filled with the item type's own
                // placeholders.
                IxsalinRawObject itemTemplate = skeleton.AddArray(property.Name).Add(new IxsalinRawObject(), true);
                itemConstructor.AddToSkeleton(itemTemplate);
            }
        }

        /// <summary>
        /// Process-wide cache of constructors keyed by target type, filled lazily by
        /// ObtainConstructor.
        /// </summary>
        static Dictionary<Type, IxsalinObjectConstructor> constructors;
        static IxsalinObjectConstructor()
        {
            constructors = new Dictionary<Type, IxsalinObjectConstructor>();
        }

        /// <summary>
        /// Turns a raw object into a new T through the cached constructor for T.
        /// </summary>
        public static T CreateObject<T>(IIxsalinRawObject rawObject)
        {
            return ObtainConstructor(typeof(T)).CreateObjectFromRaw<T>(rawObject);
        }

        T CreateObjectFromRaw<T>(IIxsalinRawObject rawObject)
        {
            return (T)CreateObjectFromRaw(rawObject);
        }

        public object CreateObjectFromRaw(IIxsalinRawObject rawObject)
        {
            // Activator.CreateInstance needs a parameterless constructor on the type; the setters
            // then run in property discovery order.
            object result = Activator.CreateInstance(type);

            foreach (var setter in propertySetters)
            {
                setter.SetValue(result, rawObject);
            }

            return result;
        }
                
        Type type;
        SimpleArray<IPropertySetter> propertySetters;

        IxsalinObjectConstructor(Type type)
        {
            this.type = type;
            this.propertySetters = new SimpleArray<IPropertySetter>();
            // Registration happens before any setter is built, so nested setters that refer back
            // to this type find it in the cache.
            constructors[type] = this;
            
            var properties = ReflectionHelper.GetProperties(type);
            foreach (var property in properties)
            {
                // Read-only properties are skipped, and properties whose KnownType matches no case
                // below get no setter, so they are neither filled nor placed in skeletons.
                if (!property.CanWrite)
                {
                    continue;
                }

                var knownType = KnownTypes.GetKnownType(property.PropertyType);
                switch (knownType)
                {
                    case KnownType.String:
                        propertySetters.Add(new StringPropertySetter(property));
                        break;
                    case KnownType.Bool:
                        propertySetters.Add(new BoolPropertySetter(property, false));
                        break;
                    case KnownType.NullBool:
                        propertySetters.Add(new BoolPropertySetter(property, true));
                        break;
                    case KnownType.Enum:
                        propertySetters.Add(new EnumPropertySetter(property, false));
                        break;
                    case KnownType.NullEnum:
                        propertySetters.Add(new EnumPropertySetter(property, true));
                        break;
                    case KnownType.Int:
                        propertySetters.Add(new IntPropertySetter(property, false));
                        break;
                    case KnownType.NullInt:
                        propertySetters.Add(new IntPropertySetter(property, true));
                        break;
                    case KnownType.Double:
                        propertySetters.Add(new DoublePropertySetter(property, false));
                        break;
                    case KnownType.NullDouble:
                        propertySetters.Add(new DoublePropertySetter(property, true));
                        break;
                    case KnownType.DateTime:
                        propertySetters.Add(new DateTimePropertySetter(property, false));
                        break;
                    case KnownType.NullDateTime:
                        propertySetters.Add(new DateTimePropertySetter(property, true));
                        break;
                    case KnownType.Date:
                        propertySetters.Add(new DatePropertySetter(property, false));
                        break;
                    case KnownType.NullDate:
                        propertySetters.Add(new DatePropertySetter(property, true));
                        break;
                    case KnownType.SubClass:
                        propertySetters.Add(new SubClassPropertySetter(property));
                        break;
                    case KnownType.Array:
                        propertySetters.Add(new ArrayPropertySetter(property, false));
                        break;
                    case KnownType.PublicArray:
                        propertySetters.Add(new ArrayPropertySetter(property, true));
                        break;
                }
            }
        }

        static IxsalinObjectConstructor ObtainConstructor(Type type)
        {
            IxsalinObjectConstructor result;

            if (constructors.TryGetValue(type, out result))
            {
                return result;
            }

            // A failed build would otherwise leave its early self-registration in the cache;
            // removing it makes the next call retry instead of returning a half-built constructor.
            try
            {
                result = new IxsalinObjectConstructor(type);
            }
            catch
            {
                constructors.Remove(type);
                throw;
            }
            constructors[type] = result;

            return result;
        }

        /// <summary>
        /// Returns a fresh raw object holding placeholders for every property T's constructor
        /// handles; e.g. a class with a string Name and a sub-object Child gives a Name value of ""
        /// and a Child sub with that class's own placeholders.
        /// </summary>
        public static IxsalinRawObject CreateSkeleton<T>()
        {
            var constructor = ObtainConstructor(typeof(T));

            IxsalinRawObject result = new IxsalinRawObject();
            constructor.AddToSkeleton(result);

            return result;
        }

        public void AddToSkeleton(IxsalinRawObject skeleton)
        {
            foreach (var propertySetter in propertySetters)
            {
                propertySetter.AddToSkeleton(skeleton);
            }
        }

        public Type Type
        {
            get { return type; }
        }
    }
}
