/*
 * Static helpers shared by smart handlers: cached per-type empty handlers, two constant boolean
 * handlers, and routines that attach, detach or move an Updated subscription between handlers.
 * Empty and EmptySetable look up a handler by the requested type in a static dictionary, creating
 * and storing one on first use. Later calls for the same type therefore return the same instance.
 * An instance of this class is a bare updatable with no value of its own.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SmartHandler : BaseSimpleUpdatable, ISmartHandler
    {
        private static ISmartHandler<bool> alwaysFalse = new SmartHandler<bool>(false);
        private static ISmartHandler<bool> alwaysTrue = new SmartHandler<bool>(true);
        /// <summary>
        /// Keyed by typeof(T), so each value type gets one shared handler, e.g. one for int and one
        /// for string.
        /// </summary>
        private static Dictionary<Type, ISmartHandler> emptyHandlers = new Dictionary<Type, ISmartHandler>();
        private static Dictionary<Type, ISetableSmartHandler> emptySetableHandlers = new Dictionary<Type, ISetableSmartHandler>();

        /// <summary>
        /// Returns an empty handler with the default value of the T object as the value, does not report changed
        /// </summary>
        /// <typeparam name="T">Type of value</typeparam>
        /// <returns>an empty handler</returns>
        public static ISmartHandler<T> Empty<T>()
        {
            ISmartHandler h;
            ISmartHandler<T> ret;
            if (emptyHandlers.TryGetValue(typeof(T), out h))
            {
                // Entries are only ever added for their own typeof(T) key, so the stored handler
                // casts back to ISmartHandler<T> and the cached instance is returned.
                if ((ret = (h as ISmartHandler<T>)) != null) { return ret; }
            }
            // The value is default(T): 0 for int, false for bool, null for reference types.
            ret = new SmartHandler<T>(default(T));
            emptyHandlers.Add(typeof(T), ret);
            return ret;
        }

        public static ISetableSmartHandler<T> EmptySetable<T>()
        {
            ISetableSmartHandler h;
            SmartSetableHandlerEmpty<T> ret;
            if (emptySetableHandlers.TryGetValue(typeof(T), out h))
            {
                ISetableSmartHandler<T> existing;
                if ((existing = (h as ISetableSmartHandler<T>)) != null) { return existing; }
            }
            ret = new SmartSetableHandlerEmpty<T>();
            emptySetableHandlers.Add(typeof(T), ret);
            return ret;
        }

        /// <summary>
        /// Handler that always returns false
        /// </summary>
        public static ISmartHandler<bool> AlwaysFalse
        {
            get { return alwaysFalse; }
        }

        /// <summary>
        /// Handler that always returns true
        /// </summary>
        public static ISmartHandler<bool> AlwaysTrue
        {
            get { return alwaysTrue; }
        }


        public static void Attach<T>(ISmartHandler<T> host, SimpleHandler handler)
        {
            host.Updated += handler;
        }

        public static void Detach<T>(ISmartHandler<T> host, SimpleHandler handler)
        {
            host.Updated -= handler;
        }

        /// <summary>
        /// Either side may be null: passing null as the old host only subscribes, and passing null
        /// as the new host only unsubscribes. Unhooking before hooking keeps the handler from
        /// staying on both hosts.
        /// </summary>
        public static void Replace<T>(ISmartHandler<T> oldHost, ISmartHandler<T> newHost, SimpleHandler handler)
        {
            if (oldHost != null) { Detach(oldHost, handler); }
            if (newHost != null) { Attach(newHost, handler); }
        }

        /// <summary>
        /// func picks the handler out of an owning object of type U and is only called for hosts
        /// that are not null.
        /// </summary>
        public static void Replace<T, U>(U oldHost, U newHost, SimpleHandler handler, Func<U, ISmartHandler<T>> func)
        {
            if (oldHost != null) { Detach(func(oldHost), handler); }
            if (newHost != null) { Attach(func(newHost), handler); }
        }

        public SmartHandler()
        {
            
        }
    }
}
