/*
 * Runs a callback each time a smart action fires, subscribing in the constructor and unsubscribing
 * in Shutdown. Both use the same method group, so the removal matches the delegate that was added.
 */
using System;

namespace Ixsalin.Core
{
    public class ListenerItemAction : IListenerItem
    {
        private ISmartAction action;
        private Action onInvoked;

        public ListenerItemAction(ISmartAction action, Action onInvoked)
        {
            this.action = action;
            this.onInvoked = onInvoked;

            action.Invoked += this.OnActionInvoked;
        }


        #region IListener Members

        public void Shutdown()
        {
            action.Invoked -= OnActionInvoked;
        }

        #endregion


        private void OnActionInvoked()
        {
            Tools.PerformAction(onInvoked);
        }

    }
}
