/*
 * Builds reflection-based property accessors, each wrapping one PropertyInfo. A TypedPropertyList
 * holds them as IXmlPersistable and fills them through LoadAccessors. List and generic accessors
 * create a nested TypedPropertyList for their element type, so element properties are described in
 * turn. CollectionPropertyAccessor and MappedCollection take values through Matches, which adds a
 * value only when it has the expected element type. AuthenticatedSource stores an address with
 * optional credentials.
 */
using System;
using System.Linq;
using System.Net;

namespace App.Imaging
{
	public partial class AuthenticatedSource
		:IStringLister
	{
		private string address;
		private ICredentials credentials;

		public AuthenticatedSource(string address, ICredentials credentials = null)
		{
			this.address = address;
			// credentials is null when the caller omits it.
			this.credentials = credentials;
		}
	}

	public class NullService
	{
		public NullService()
		{
		}
	}

	public class NullHandler
	{
		public NullHandler()
		{
		}
	}

	public partial class TypedPropertyList
	{
		Type type;
		ExtendedList<IXmlPersistable> accessors;

		public TypedPropertyList(Type type)
		{
			this.type = type;
			accessors = new ExtendedList<IXmlPersistable>();
			// accessors is created before LoadAccessors runs, so that call sees an empty list
			// rather than null.
			LoadAccessors();
		}
	}

	public class PropertyAccessor
	{
		protected System.Reflection.PropertyInfo property;

		public PropertyAccessor(System.Reflection.PropertyInfo info) {
			property = info;
		}

		public string Name
		{
			get
			{
				return property.Name;
			}
		}
	}

	public partial class ListPropertyAccessor
		: PropertyAccessor, IXmlPersistable
	{
		private TypedPropertyList list;
		public ListPropertyAccessor(Type type, System.Reflection.PropertyInfo info)
			:base(info)
		{
			// Builds the nested TypedPropertyList immediately, so constructing this accessor also
			// runs LoadAccessors for the given type.
			list = new TypedPropertyList(type);
		}
	}

	public partial class ReadOnlyPropertyAccessor
		: PropertyAccessor, IXmlPersistable
	{
		public ReadOnlyPropertyAccessor(System.Reflection.PropertyInfo info)
			:base(info)
		{
		}
	}

	public partial class WritePropertyAccessor
		: PropertyAccessor, IXmlPersistable
	{
		public WritePropertyAccessor(System.Reflection.PropertyInfo info)
			: base(info)
		{
		}
	}

	public partial class ValuePropertyAccessor
		: PropertyAccessor, IXmlPersistable
	{
		public ValuePropertyAccessor(System.Reflection.PropertyInfo info)
			: base(info)
		{
		}
	}

	public partial class IndexedPropertyAccessor
		: PropertyAccessor, IXmlPersistable
	{
		public IndexedPropertyAccessor(System.Reflection.PropertyInfo info)
			: base(info)
		{
		}
	}

	public partial class NamedPropertyAccessor
		: PropertyAccessor, IXmlPersistable
	{
		public NamedPropertyAccessor(System.Reflection.PropertyInfo info)
			:base(info)
		{
		}
	}

	public class CollectionPropertyAccessor<T0>
		: ITypeCheck
	{
		protected ExtendedList<T0> collection;
		private Type elementType;

		protected CollectionPropertyAccessor()
		{
			collection = new ExtendedList<T0>();
			elementType = typeof(T0);
		}

		public bool Matches(object value)
		{
			// Values of another type return false with no side effect. A null value is never T0,
			// so it also returns false. A match is added before true is returned, so Matches both
			// tests and collects.
			if (!(value is T0)) {
				return false;
			}
			T0 item = (T0)value;
			Add(item);
			return true;
		}

		public void Add(T0 item)
		{
			// Add never appends null. For a value-type T0 the check always passes.
			if (item != null) {
				collection.Append(item);
			}
		}

		public Type ElementType
		{
			get
			{
				return elementType;
			}
		}
	}
	public class MappedCollection<T0, T1>
		: ITypeCheck
		where T1 : T0
	{
		protected CollectionWrapper<T0, T1> converter;
		private Type elementType;

		protected MappedCollection()
		{
			converter = new CollectionWrapper<T0, T1>(null);
			// Reports T1, the derived type, because Matches accepts only T1 values.
			elementType = typeof(T1);
		}

		public bool Matches(object value)
		{
			if (!(value is T1)) {
				return false;
			}
			T1 item = (T1)value;
			Add(item);
			return true;
		}

		public void Add(T1 item)
		{
			if (item != null) {
				converter.Add(item);
			}
		}

		public Type ElementType
		{
			get
			{
				return elementType;
			}
		}
	}

	public partial class GenericPropertyAccessor
		: PropertyAccessor, IXmlPersistable
	{
		private Type elementType;
		private TypedPropertyList list;

		public GenericPropertyAccessor(System.Reflection.PropertyInfo info)
			: base(info)
		{
			// For a non-generic property type GetGenericArguments returns an empty array, and the
			// constructor stops with elementType and list left null.
			Type[] arguments = info.PropertyType.GetGenericArguments();
			if (arguments.Length == 0) {
				return;
			}
			// Only the first generic argument is used. For Dictionary<string, int> that is string,
			// and int is ignored.
			elementType = arguments[0];
			list = new TypedPropertyList(arguments[0]);
		}
	}
}
