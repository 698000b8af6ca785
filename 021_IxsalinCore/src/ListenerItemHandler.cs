/*
 * Passes a smart handler's current value to a callback on each update, subscribing in the
 * constructor and unsubscribing in Shutdown.
 */
using System;

namespace Ixsalin.Core
{
    public class ListenerItemHandler<T> : IListenerItem
    {
        private ISmartHandler<T> handler;

        private Action<T> action;


        public ListenerItemHandler(ISmartHandler<T> handler, Action<T> action, bool fireNow)
        {
            this.handler = handler;
            this.action = action;

            handler.Updated += DoAction;

            // Fires after subscribing and reads handler.Value at that moment, so the callback sees
            // the starting value.
            if (fireNow)
            {
                DoAction();
            }
        }


        public void Shutdown()
        {
            handler.Updated -= DoAction;
        }

        private void DoAction()
        {
            Tools.PerformAction(action, handler.Value);
        }

    }
}
