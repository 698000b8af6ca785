/*
 * Stands in for a range a camera does not have. HasRange is always false, Min and Max are empty
 * handlers, and Value always reads default(T). Writes and ClearValue do nothing.
 */
namespace Ixsalin.Image
{
    using Ixsalin.Core;

    public class CameraSpecificRangeEmpty<T> : BaseSimpleUpdatable, ICameraSpecificRange<T>
            where T : System.IComparable
    {
        #region ICameraSpecificRange<T> Members

        public ISmartHandler<bool> HasRange
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISmartHandler<T> Min
        {
            get { return SmartHandler.Empty<T>(); }
        }

        public ISmartHandler<T> Max
        {
            get { return SmartHandler.Empty<T>(); }
        }

        public T Value
        {
            get
            {
                return default(T);
            }
            // Writes are dropped, so reading back after a set still gives default(T).
            set
            {
                // nothing!
            }
        }

        public void ClearValue()
        {
            // nothing!
        }

        #endregion
    }
}
