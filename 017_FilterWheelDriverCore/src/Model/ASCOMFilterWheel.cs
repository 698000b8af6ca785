/*
 * Wraps a connected filter wheel behind IASCOMFilterWheel in two forms: one reached through a
 * camera handle and one reached through a separate external-wheel handle, both driving the same
 * IArtemisDLL. Each constructor stores the handle and DLL, asks the hardware how many positions
 * exist and builds the shared Filters list from that count. Position reads and writes go straight
 * to the DLL on every access, and Disconnect releases the handle through the matching DLL call.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Image;

namespace FilterWheelDriver.Core.Model
{    
    public static class IASCOMFilterWheelExtender
    {
        /// <summary>
        /// Number of filter entries, taken from the count of Filters.Values rather than asked of
        /// the hardware.
        /// </summary>
        public static int NmrFilter(this IASCOMFilterWheel filterWheel)
        {
            return filterWheel.Filters.Values.Count;
        }
    }

    public class ASCOMFilterWheelBase
    {
        /// <summary>
        /// Assigned by each derived constructor; the base class itself never sets it.
        /// </summary>
        protected Filters filters;
        public IFilters Filters
        {
            get { return filters; }
        }
    }

    public class ASCOMFilterWheelInternal : ASCOMFilterWheelBase, IASCOMFilterWheel
    {        
        private IntPtr handle;
        private IArtemisDLL dll;

        public ASCOMFilterWheelInternal(string name, string serial, IntPtr handle, IArtemisDLL dll)
        {            
            this.handle = handle;
            this.dll = dll;
            // Only count is used here, to size the Filters list; status, position and checksum are
            // discarded.
            dll.FilterWheelInfo(handle, out int count, out int status, out int position, out int checksum);
            this.filters = new Filters(name, serial,count);            
        }

        public short Position
        {
            get
            {
                dll.FilterWheelInfo(handle, out int count, out int status, out int position, out int checksum);
                // Any non-zero status gives -1 instead of a position, so callers must treat -1 as
                // "no position to report".
                if (status != 0)
                    return -1;
                return (short)position;
            }
            // Issues the move and returns without waiting; completion only shows in later reads of
            // the getter.
            set { dll.FilterWheelMove(handle, value); }
        }

        public void Disconnect()
        {
            dll.Disconnect(handle);
        }
    }

    public class ASCOMFilterWheelExternal : ASCOMFilterWheelBase, IASCOMFilterWheel
    {
        private IntPtr handle;
        private IArtemisDLL dll;

        public ASCOMFilterWheelExternal(string name, string serial, IntPtr handle, IArtemisDLL dll)
        {
            this.handle = handle;
            this.dll = dll;
            // The position count comes from a dedicated query here, unlike the camera-attached
            // wheel.
            int count = dll.EFWNmrPosition(handle);
            this.filters = new Filters(name,serial,count);
        }

        public short Position
        {
            get
            {
                dll.EFWGetPosition(handle, out int position, out bool isMoving);
                // While the wheel reports movement the getter returns -1, so a caller polling
                // after a move sees -1 until the move ends.
                if (isMoving)
                    return -1;
                return (short)position;
            }
            set { dll.EFWSetPosition(handle, value); }
        }

        public void Disconnect()
        {
            dll.EFWDisconnect(handle);
        }
    }
}
