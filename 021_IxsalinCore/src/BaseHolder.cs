using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Base of the holders that stand in for an object that may change or be absent. SetFrom points
    /// the sub-holders added with AddHolder at the source's properties of the same name, and, when
    /// copyProperties is set (the holders HolderCreator makes), copies the source's interface
    /// properties into this holder's own.
    /// </summary>
    public class BaseHolder
    {
        private readonly bool copyProperties;
        private readonly Dictionary<string, BaseHolder> holders = new Dictionary<string, BaseHolder>();

        // The holders HolderCreator emits derive from this one, and need a constructor without parameters.
        public BaseHolder() : this(true)
        {
        }

        public BaseHolder(bool copyProperties = true)
        {
            this.copyProperties = copyProperties;
        }

        protected T AddHolder<T>(string propertyName) where T : class
        {
            var holder = HolderCreator.CreateHolder<T>();
            holders.Add(propertyName, holder);
            return holder as T;
        }

        public void Clear()
        {
            SetFrom(null);
        }

        public void SetFrom(object source)
        {
            foreach (var pair in holders)
                pair.Value.SetFrom(GetSourceValue(source, pair.Key));

            if (!copyProperties)
                return;

            foreach (var property in GetType().GetInterfaces().SelectMany(i => i.GetProperties()))
            {
                var own = GetType().GetProperty(property.Name);
                if (own == null || !own.CanWrite)
                    continue;

                object value = null;
                if (source != null && property.DeclaringType.IsInstanceOfType(source))
                    value = property.GetValue(source, null);
                else if (own.PropertyType.IsValueType)
                    continue;

                own.SetValue(this, value, null);
            }
        }

        private static object GetSourceValue(object source, string propertyName)
        {
            if (source == null)
                return null;

            var property = source.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            return property != null ? property.GetValue(source, null) : null;
        }
    }
}
