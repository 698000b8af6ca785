/*
 * Builds, once per type, a list of bindings for a type's writable properties, choosing a binding
 * kind from each property's classified type. The binders are kept in a static dictionary keyed by
 * type. Object and collection bindings ask for binders for nested types, so building one binder
 * can build binders for the types it contains. Each binding exposes Apply, which takes a target
 * and a value store, and Collect, which takes a ParameterSet. ParameterSet keeps plain, object and
 * delegate parameters in three dictionaries keyed by name, filled from an optional source object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

namespace App.Imaging
{
    public partial class PropertyBinder
    {
        private Type targetType;
        private ExtendedList<IPropertyBinding> bindings;
        /// <summary>
        /// Shared by all threads and instances; the static constructor creates it empty.
        /// </summary>
        private static Dictionary<Type, PropertyBinder> binders;

        static PropertyBinder()
        {
            binders = new Dictionary<Type, PropertyBinder>();
        }

        /// <summary>
        /// Private, so callers reach binders through GetBinder, which uses the cache.
        /// </summary>
        private PropertyBinder(Type type)
        {
            targetType = type;
            bindings = new ExtendedList<IPropertyBinding>();
            PropertyInfo[] properties = PropertyReflector.GetProperties(type);

            foreach (PropertyInfo property in properties)
            {
                // Read-only properties are skipped. So are writable properties whose
                // classification matches no case below, because the switch has no default.
                if (property.CanWrite == true)
                {
                    switch (ValueTypeRegistry.Classify(property.PropertyType))
                    {
                        case CameraModel.Plain:
                            {
                                bindings.Append2(new PlainBinding(property));
                                break;
                            }

                        // Each Nullable variant builds the same binding class as its plain case,
                        // with the nullable flag set to true.
                        case CameraModel.Flagged:
                            {
                                bindings.Append2(new FlaggedBinding(property, false));
                                break;
                            }

                        case CameraModel.NullableFlagged:
                            {
                                bindings.Append2(new FlaggedBinding(property, true));
                                break;
                            }

                        case CameraModel.Toggle:
                            {
                                bindings.Append2(new ToggleBinding(property, false));
                                break;
                            }

                        case CameraModel.NullableToggle:
                            {
                                bindings.Append2(new ToggleBinding(property, true));
                                break;
                            }

                        case CameraModel.Range:
                            {
                                bindings.Append2(new RangeBinding(property, false));
                                break;
                            }

                        case CameraModel.NullableRange:
                            {
                                bindings.Append2(new RangeBinding(property, true));
                                break;
                            }

                        case CameraModel.Count:
                            {
                                bindings.Append2(new CountBinding(property, false));
                                break;
                            }

                        case CameraModel.NullableCount:
                            {
                                bindings.Append2(new CountBinding(property, true));
                                break;
                            }

                        case CameraModel.Channel:
                            {
                                bindings.Append2(new ChannelBinding(property, false));
                                break;
                            }

                        case CameraModel.NullableChannel:
                            {
                                bindings.Append2(new ChannelBinding(property, true));
                                break;
                            }

                        case CameraModel.Level:
                            {
                                bindings.Append2(new LevelBinding(property, false));
                                break;
                            }

                        case CameraModel.NullableLevel:
                            {
                                bindings.Append2(new LevelBinding(property, true));
                                break;
                            }

                        case CameraModel.Object:
                            {
                                bindings.Append2(new ObjectBinding(property));
                                break;
                            }

                        case CameraModel.Collection:
                            {
                                bindings.Append2(new CollectionBinding(property, false));
                                break;
                            }

                        case CameraModel.KeyedCollection:
                            {
                                bindings.Append2(new CollectionBinding(property, true));
                                break;
                            }
                    }
                }
            }
        }

        public Type TargetType
        {
            get
            {
                return targetType;
            }
        }

        private class BinderBase
        {
            protected PropertyInfo property;

            public BinderBase(PropertyInfo boundProperty)
            {
                property = boundProperty;
            }
        }

        private partial class PlainBinding : BinderBase, IPropertyBinding
        {
            public PlainBinding(PropertyInfo boundProperty)
                : base(boundProperty)
            {
            }
        }

        private partial class FlaggedBinding : BinderBase, IPropertyBinding
        {
            private bool nullable;

            public FlaggedBinding(PropertyInfo boundProperty, bool isNullable)
                : base(boundProperty)
            {
                nullable = isNullable;
            }
        }

        private partial class ToggleBinding : BinderBase, IPropertyBinding
        {
            private bool nullable;

            public ToggleBinding(PropertyInfo boundProperty, bool isNullable)
                : base(boundProperty)
            {
                nullable = isNullable;
            }
        }

        private partial class RangeBinding : BinderBase, IPropertyBinding
        {
            private bool nullable;

            public RangeBinding(PropertyInfo boundProperty, bool isNullable)
                : base(boundProperty)
            {
                nullable = isNullable;
            }
        }

        private partial class CountBinding : BinderBase, IPropertyBinding
        {
            private bool nullable;

            public CountBinding(PropertyInfo boundProperty, bool isNullable)
                : base(boundProperty)
            {
                nullable = isNullable;
            }
        }

        private partial class ChannelBinding : BinderBase, IPropertyBinding
        {
            private bool nullable;

            public ChannelBinding(PropertyInfo boundProperty, bool isNullable)
                : base(boundProperty)
            {
                nullable = isNullable;
            }
        }

        private partial class LevelBinding : BinderBase, IPropertyBinding
        {
            private bool nullable;

            public LevelBinding(PropertyInfo boundProperty, bool isNullable)
                : base(boundProperty)
            {
                nullable = isNullable;
            }
        }

        private partial class ObjectBinding : BinderBase, IPropertyBinding
        {
            private PropertyBinder binder;

            public ObjectBinding(PropertyInfo boundProperty)
                : base(boundProperty)
            {
                // Resolving the nested binder in the constructor makes binder construction recurse
                // into the property's type.
                binder = GetBinder(boundProperty.PropertyType);
            }
        }

        private partial class CollectionBinding : BinderBase, IPropertyBinding
        {
            private MethodInfo itemMethod;
            private PropertyBinder itemBinder;
            private object[] arguments;

            public CollectionBinding(PropertyInfo boundProperty, bool keyed)
                : base(boundProperty)
            {
                Type[] genericArguments;

                genericArguments = boundProperty.PropertyType.GetGenericArguments();

                // Keyed collections bind items by their second generic argument and plain
                // collections by their first. For a type with generic arguments (K, V), keyed mode
                // binds V.
                if (keyed == true)
                {
                    // Throws when the property type has too few generic arguments for the chosen
                    // mode, for example a non-generic type in either mode.
                    if (genericArguments.Length < 2)
                        throw new Exception(EncodedResources.GetString(1969));

                    itemBinder = GetBinder(genericArguments[1]);
                }
                else
                {
                    if (genericArguments.Length < 1)
                        throw new Exception(EncodedResources.GetString(2101));

                    itemBinder = GetBinder(genericArguments[0]);
                }

                boundProperty.PropertyType.GetMethods();


                // Selects the first public method whose name matches the resource string exactly
                // and that takes one parameter of type object; the constructor throws if none
                // exists.
                itemMethod = boundProperty.PropertyType.GetMethods().Where(m => string.Equals(m.Name, EncodedResources.GetString(2171), StringComparison.InvariantCulture) == true).Where(m => m.GetParameters().Length == 1).Where(m => m.GetParameters()[0].ParameterType == typeof(object)).FirstOrDefault();

                if (itemMethod == null)
                    throw new Exception(EncodedResources.GetString(2233));

                // Allocated once, with a single slot that matches the one parameter of itemMethod.
                arguments = new object[1];
            }
        }

        private interface IPropertyBinding
        {
            void Apply(object target, IValueStore values);
            void Collect(ParameterSet parameters);
        }
    }


    public partial class ParameterSet : IValueStore
    {
        private Dictionary<string, IParameter> parameters;
        private Dictionary<string, IObjectParameter> objectParameters;
        private Dictionary<string, IDelegateParameter> delegateParameters;

        /// <summary>
        /// The source is optional; null is passed through to Load unchanged.
        /// </summary>
        public ParameterSet(object source = null)
        {
            parameters = new Dictionary<string, IParameter>();
            objectParameters = new Dictionary<string, IObjectParameter>();
            delegateParameters = new Dictionary<string, IDelegateParameter>();

            Load(source);
        }

        /// <summary>
        /// Returns the dictionary's live value collection, so later changes to the set show through
        /// to callers.
        /// </summary>
        public IEnumerable<IParameter> Parameters
        {
            get
            {
                return parameters.Values;
            }
        }

        public IEnumerable<IObjectParameter> ObjectParameters
        {
            get
            {
                return objectParameters.Values;
            }
        }

        public IEnumerable<IDelegateParameter> DelegateParameters
        {
            get
            {
                return delegateParameters.Values;
            }
        }
    }

    public class StringParameter : IParameter
    {
        private string title;
        private string value;

        public StringParameter(string parameterTitle, string parameterValue)
        {
            Title = parameterTitle;
            Value = parameterValue;
        }

        public string Title
        {
            get
            {
                return title;
            }
            private set
            {
                title = value;
            }
        }

        public string Value
        {
            get
            {
                return this.value;
            }
            private set
            {
                this.value = value;
            }
        }
    }

    public class ObjectParameter : IObjectParameter
    {
        private string title;
        private ParameterSet value;

        public ObjectParameter(string parameterTitle, ParameterSet parameterValue)
        {
            Title = parameterTitle;
            Value = parameterValue;
        }

        public string Title
        {
            get
            {
                return title;
            }
            private set
            {
                title = value;
            }
        }

        public ParameterSet Value
        {
            get
            {
                return this.value;
            }
            private set
            {
                this.value = value;
            }
        }
    }

    public class DelegateParameter : IDelegateParameter
    {
        private string title;
        /// <summary>
        /// Holds the wrapper itself, exposing ParameterSet items as IValueStore.
        /// </summary>
        private CollectionWrapper<IValueStore, ParameterSet> value;

        public DelegateParameter(string parameterTitle, CollectionWrapper<IValueStore, ParameterSet> parameterValue)
        {
            Title = parameterTitle;
            Value = parameterValue;
        }

        public string Title
        {
            get
            {
                return title;
            }
            private set
            {
                title = value;
            }
        }

        public CollectionWrapper<IValueStore, ParameterSet> Value
        {
            get
            {
                return this.value;
            }
            private set
            {
                this.value = value;
            }
        }
    }
}
