/*
 * Stands in for an options handler that can be swapped at run time. While an inner handler is set,
 * value, options and clear pass through to it, and its Updated is re-fired here. With none set,
 * reads return the constructor's initial value and an empty array, and writes are dropped.
 */
namespace Ixsalin.Core
{
    /// <summary>
    /// Options handler that forwards to an inner options handler
    /// which can be swapped for another
    /// </summary>
    public class SmartHandlerOptionsHolder<T> : BaseSimpleUpdatable, ISmartHandlerOptions<T>
    {
        private ISmartHandlerOptions<T> handler;
        private T initValue;
        private SimpleArray<string> initArray;

        public SmartHandlerOptionsHolder(T initValue = default(T))
        {
            this.initValue = initValue;
            initArray = new SimpleArray<string>();
        }

        public void Clear()
        {
            SetHandler(null);
        }

        public void SetHandler(ISmartHandlerOptions<T> value)
        {
            // The old handler is unhooked first, so its later changes no longer fire this object
            // once it is replaced.
            if (handler != null) { handler.Updated -= FireUpdated; }
            handler = value;
            if (handler != null) { handler.Updated += FireUpdated; }
            // Fires on every call, including a swap to null, so listeners re-read Value and
            // Options from the new source.
            FireUpdated();
        }

        public void ClearValue()
        {
            if (handler != null) { handler.ClearValue(); }
        }

        public T Value
        {
            get
            {
                if (handler != null) { return handler.Value; }
                else { return initValue; }
            }
            set
            {
                if (handler != null) { handler.Value = value; }
            }
        }

        public Core.IArray<string> Options
        {
            get
            {
                if (handler != null) { return handler.Options; }
                else { return initArray; }
            }
            set
            {
                if (handler != null) { handler.Options = value; }
            }
        }
    }
}
