using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Constant instance to avoid NPE
    /// </summary>
    public class CameraColumnRepairEmpty : ICameraColumnRepair
    {
        public CameraColumnRepairEmpty()
        {
            // FixColumns and Columns are real settable handlers, so callers can still write to
            // them even though HasColumnRepair never turns true.
            FixColumns = new SmartHandler<bool>();
            Columns = new SmartHandler<IArray<int>>(SimpleArray<int>.Empty);
        }

        public ISmartHandler<bool> HasColumnRepair
        {
            get { return SmartHandler.AlwaysFalse; }
        }

        public ISetableSmartHandler<bool> FixColumns
        {
            get;
            private set;
        }

        public ISetableSmartHandler<IArray<int>> Columns
        {
            get;
            private set;
        }

        public ISmartAction ClearColumns
        {
            get { return SmartAction.Empty; }
        }
    }
}
