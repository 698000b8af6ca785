/*
 * Runs a parameterless callback on each Updated event of an ISimpleUpdatable, subscribing in the
 * constructor and unsubscribing in Shutdown with the same method group.
 */
using System;

namespace Ixsalin.Core
{
    public class ListenerItemUpdatable : IListenerItem
    {
        private ISimpleUpdatable updatable;
        private Action action;

        /// <summary>
        /// fireNow defaults to false. When it is true, the callback runs once right after
        /// subscribing.
        /// </summary>
        public ListenerItemUpdatable(ISimpleUpdatable updatable, Action action, bool fireNow = false)
        {
            this.updatable = updatable;
            this.action = action;

            updatable.Updated += DoAction;

            if (fireNow)
            {
                DoAction();
            }
        }


        #region IListener Members

        public void Shutdown()
        {
            updatable.Updated -= DoAction;
        }

        private void DoAction()
        {
            Tools.PerformAction(action);
        }

        #endregion
    }
}
