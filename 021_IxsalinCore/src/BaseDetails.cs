/*
 * Keeps a list of named detail slots, each owning its own SmartHandler<T>, and later links each
 * slot to the same-named property of another object. A derived class calls AddDetail and keeps the
 * returned setable handler. A later SetFrom(host) reads the host's public properties by reflection
 * and passes each matching handler to its slot through SetValue. Slots must be added before
 * SetFrom runs, because it only walks the slots already in the list.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;

namespace Ixsalin.Core
{
    public class BaseDetails
    {
        private SimpleArray<IDetail> details;
        protected BaseDetails()
        {
            this.details = new SimpleArray<IDetail>();
        }

        /// <summary>
        /// The slot is named by the given string, and SetFrom matches it to a host property by
        /// exact, case-sensitive name.
        /// </summary>
        protected ISetableSmartHandler<T> AddDetail<T>(string name)
        {
            ValueOnlyHolder<T> holder = new ValueOnlyHolder<T>(name);
            details.Add(holder, true);
            return holder.Handler;
        }

        protected ISetableSmartHandler<T> AddDetail<T>(Expression<Func<string>> expression)
        {
            ValueOnlyHolder<T> holder = new ValueOnlyHolder<T>(Tools.GetPropertyName(expression));
            details.Add(holder, true);
            return holder.Handler;
        }

        private interface IDetail
        {
            string Name { get; }
            bool SetFrom(object o);
        }

        private class ValueOnlyHolder<T> : IDetail
        {
            public ValueOnlyHolder(string name)
            {
                this.Name = name;
                this.Handler = new SmartHandler<T>();
            }

            public string Name { get; private set; }
            public ISetableSmartHandler<T> Handler { get; private set; }
            #region IDetail Members

            /// <summary>
            /// Example: for a slot made by AddDetail&lt;int&gt;("Speed"), a host Speed property
            /// holding an ISmartHandler&lt;string&gt; fails the cast, so this returns false and
            /// leaves Handler unchanged.
            /// </summary>
            public bool SetFrom(object o)
            {
                ISmartHandler<T> handler = o as ISmartHandler<T>;
                if (handler == null)
                {
                    return false;
                }

                Handler.SetValue(handler);
                return true;
            }

            #endregion
        }

        public void SetFrom(object host)
        {
            PropertyInfo[] propertyInfos = host.GetType().GetProperties();

            foreach (IDetail detail in details)
            {
                // A slot with no same-named public property on the host is skipped, and the bool
                // from detail.SetFrom is ignored, so type mismatches also pass silently.
                PropertyInfo info = propertyInfos.FirstOrDefault(p => p.Name == detail.Name);

                if (info == null)
                {
                    continue;
                }

                object hostValue = info.GetValue(host, null);

                detail.SetFrom(hostValue);
            }
        }

    }
}
