/*
 * Stands in for a swappable ISmartAction. Perform and Invoked forward to whichever action is set,
 * and CanPerform comes from a ThreadSafeSmartHandlerHolder pointed at that action's handler. With
 * no action set, Perform does nothing.
 */
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class ThreadSafeSmartActionHolder : ISmartAction
    {
        private ISmartAction action;
        private ThreadSafeSmartHandlerHolder<bool> canPerform;

        public ThreadSafeSmartActionHolder(ITimingHelper timing, ISmartAction action = null)
        {
            // The holder starts from false before any action is set.
            canPerform = new ThreadSafeSmartHandlerHolder<bool>(timing, false);
            if (action != null)
                SetAction(action);
        }
        public void Clear()
        {
            SetAction(null);
        }
        public void SetAction(ISmartAction value)
        {
            // Unsubscribing before replacing stops the old action's invocations from being
            // forwarded. Setting the same action detaches it, then reattaches it once.
            if (action != null) action.Invoked -= OnInvoke;
            action = value;
            if (action == null)
            {
                canPerform.SetHandler(null);
            }
            else
            {
                canPerform.SetHandler(value.CanPerform);
            }
            if (action != null) action.Invoked += OnInvoke;
        }
        private void OnInvoke()
        {
            Tools.FireHandler(Invoked);
        }

        public void Perform()
        {
            if (action != null) action.Perform();
        }
        public ISmartHandler<bool> CanPerform { get { return canPerform; } }
        public event SimpleHandler Invoked;
    }
}
