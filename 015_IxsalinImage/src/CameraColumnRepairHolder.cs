/*
 * Forwards the column-repair members of whichever ICameraColumnRepair is set. The holder objects
 * behind the properties are created once and never replaced, so consumers can bind to them while
 * the underlying repair object is swapped or removed.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraColumnRepairHolder : ICameraColumnRepair
    {
        private SmartHandlerHolder<bool> hasColumnRepair;

        private SmartSettableHandlerHolder<bool> fixColumns;
        private SmartSettableHandlerHolder<IArray<int>> columns;
        private SmartActionHolder clearColumns;

        public CameraColumnRepairHolder()
        {
            hasColumnRepair = new SmartHandlerHolder<bool>();
            // Until a repair is set, FixColumns reads false and Columns an empty array.
            fixColumns = new SmartSettableHandlerHolder<bool>(false);
            columns = new SmartSettableHandlerHolder<IArray<int>>(SimpleArray<int>.Empty);
            clearColumns = new SmartActionHolder();
        }

        /// <summary>
        /// Works the same as Set(null), so every forwarded member is detached.
        /// </summary>
        public void Clear()
        {
            Set(null);
        }

        public void Set(ICameraColumnRepair repair)
        {
            // A null repair detaches all four members instead of binding them to nothing.
            if (repair == null)
            {
                hasColumnRepair.Clear();
                fixColumns.Clear();
                columns.Clear();
                clearColumns.Clear();
                return;
            }

            hasColumnRepair.SetHandler(repair.HasColumnRepair);
            fixColumns.SetHandler(repair.FixColumns);
            columns.SetHandler(repair.Columns);
            clearColumns.SetAction(repair.ClearColumns);
        }

        #region ICameraColumnRepair Members

        public ISmartHandler<bool> HasColumnRepair { get { return hasColumnRepair; } }
        public ISetableSmartHandler<bool> FixColumns { get { return fixColumns; } }
        public ISetableSmartHandler<IArray<int>> Columns { get { return columns; } }
        public ISmartAction ClearColumns { get { return clearColumns; } }

        #endregion
    }
}
