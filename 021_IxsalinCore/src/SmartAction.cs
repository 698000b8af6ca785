/*
 * A concrete smart action on BaseSmartAction, plus shared Empty and DoNothing instances and static
 * helpers that move an Invoked handler between actions.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SmartAction : BaseSmartAction, ISmartAction
    {
        /// <summary>
        /// Built with a fixed false CanPerform and no callback.
        /// </summary>
        private static ISmartAction empty = new SmartAction(false);
        public static ISmartAction Empty { get { return empty; } }
        private static void Nothing() { }

        /// <summary>
        /// Has a no-op callback and passes no CanPerform handler to the base.
        /// </summary>
        private static ISmartAction doNothing = new SmartAction(Nothing);
        public static ISmartAction DoNothing { get { return doNothing; } }

        public SmartAction(Action onInvoked = null, ISmartHandler<bool> canPerform = null)
            : base(onInvoked, canPerform)
        {
        }
        /// <summary>
        /// Wraps the fixed bool in a new SmartHandler.
        /// </summary>
        public SmartAction(bool canPerform, Action onInvoked = null)
            : base(onInvoked, new SmartHandler<bool>(canPerform))
        {
        }

        public static void Attach(ISmartAction host, SimpleHandler handler)
        {
            host.Invoked += handler;
        }
        public static void Detach(ISmartAction host, SimpleHandler handler)
        {
            host.Invoked -= handler;
        }
        /// <summary>
        /// Either host may be null: a null old host only attaches, and a null new host only
        /// detaches.
        /// </summary>
        public static void Replace(ISmartAction oldHost, ISmartAction newHost, SimpleHandler handler)
        {
            if (oldHost != null) Detach(oldHost, handler);
            if (newHost != null) Attach(newHost, handler);
        }
        /// <summary>
        /// func maps each host to its action. The null checks apply to the hosts, not to what func
        /// returns.
        /// </summary>
        public static void Replace<T>(T oldHost, T newHost, SimpleHandler handler, Func<T, ISmartAction> func)
        {
            if (oldHost != null) Detach(func(oldHost), handler);
            if (newHost != null) Attach(func(newHost), handler);
        }
    }
}
