/*
 * Exposes a camera's column-repair settings as observable handlers and writes user changes back to
 * the device through IArtemisDLL. SetHandle reads the device state into the handlers. The
 * listeners registered in the constructor send FixColumns and Columns changes to the device only
 * while a non-zero handle is stored. Clearing the column list goes through the ClearColumns
 * action, which is tied to canClearColumns.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class CameraColumnRepair : BaseListener, ICameraColumnRepair
    {
        private IArtemisDLL dll;
        private IntPtr handle;

        /// <summary>
        /// False until SetHandle finds a device that reports it can fix columns.
        /// </summary>
        private SmartHandler<bool> hasColumnRepair;

        private SmartHandler<bool> fixColumns;
        private SmartHandler<IArray<int>> columns;
        private SmartHandler<bool> canClearColumns;

        /// <summary>
        /// Shared CameraColumnRepairEmpty instance returned by Empty, one for all callers.
        /// </summary>
        private static ICameraColumnRepair empty = new CameraColumnRepairEmpty();

        public static ICameraColumnRepair Empty { get { return empty; }  }

        public CameraColumnRepair(IArtemisDLL dll)
        {
            this.dll = dll;
            handle = IntPtr.Zero;
            hasColumnRepair = new SmartHandler<bool>(false);
            fixColumns = new SmartHandler<bool>(false);
            columns = new SmartHandler<IArray<int>>(SimpleArray<int>.Empty);
            canClearColumns = new SmartHandler<bool>(false);

            // The action is tied to canClearColumns, which SetHandle turns on only for devices
            // that report column repair.
            ClearColumns = new SmartAction(OnClearColumns, canClearColumns);

            AddListen(fixColumns, OnUseColumnRepair);
            AddListen(columns, OnColumns);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            if (dll.GetColumnRepairCanFixColumns(handle))
            {
                // The handle is zeroed while values read from the device are loaded, so
                // OnUseColumnRepair and OnColumns return early instead of writing those same
                // values back. The handle is restored once loading ends.
                this.handle = IntPtr.Zero;
                hasColumnRepair.Value = true;
                canClearColumns.Value = true;
                fixColumns.Value = dll.GetColumnRepairFixColumns(handle);
                columns.Value = dll.GetColumnRepairColumns(handle);
                this.handle = handle;
            }
            else
            {
                // Without column repair the handle stays zero, so later changes to FixColumns or
                // Columns are not sent to the device.
                this.handle = IntPtr.Zero;
                hasColumnRepair.Value = false;
                canClearColumns.Value = false;
                fixColumns.Value = false;
                columns.Value = SimpleArray<int>.Empty;
            }
        }

        private void OnClearColumns()
        {
            // Does nothing until SetHandle has stored a handle for a device with column repair.
            if (handle == IntPtr.Zero) return;

            dll.ClearColumnRepairColumns(handle);
            // Resets the local list to match the cleared device state. The handle is still set at
            // this point, so the Columns listener from the constructor is also live for this
            // change.
            columns.Value = SimpleArray<int>.Empty;
        }

        private void OnUseColumnRepair(bool fix)
        {
            if (handle == IntPtr.Zero) return;

            dll.SetColumnRepairFixColumns(handle, fix);
        }

        private void OnColumns(IArray<int> columns)
        {
            if (handle == IntPtr.Zero) return;

            dll.SetColumnRepairColumns(handle, columns);
        }

        #region ICameraColumnRepair Members

        public ISmartHandler<bool> HasColumnRepair { get { return hasColumnRepair; } }
        public ISetableSmartHandler<bool> FixColumns { get { return fixColumns; } }
        public ISetableSmartHandler<IArray<int>> Columns { get { return columns; } }
        public ISmartAction ClearColumns { get; private set; }

        #endregion
    }
}
