/*
 * Pins an object with a pinned GCHandle so the garbage collector can't move it while pointers into
 * it are used. Shutdown, Dispose and the finalizer all free the handle, and the IsAllocated check
 * makes repeated calls harmless.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixsalin.Core
{
    public class SafePointerBase
    {
        protected GCHandle handle;

        protected SafePointerBase(Object array)
        {
            handle = GCHandle.Alloc(array, GCHandleType.Pinned);
        }

        ~SafePointerBase()
        {
            Shutdown();
        }

        public void Shutdown()
        {
            if (handle.IsAllocated)
                handle.Free();
        }

        public void Dispose()
        {
            Shutdown();
        }
    }
}
