/*
 * Turns off, and later restores, WOW64 file-system redirection for the calling thread, so a 32-bit
 * process on 64-bit Windows reaches the real system directory. Disable keeps the opaque value
 * kernel32 returns, and Enable hands it back to undo the change. The two calls belong in pairs on
 * the same thread.
 */
using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace Ixsalin.Core
{
    public class Wow64Redirection
    {
        #region Member

        private Boolean hasDisabled;
        /// <summary>
        /// Opaque state from Wow64DisableWow64FsRedirection, meaningful only to the matching revert
        /// call.
        /// </summary>
        private IntPtr wow64backup;

        #endregion Member

        public Wow64Redirection()
        {

            hasDisabled = false;
            wow64backup = IntPtr.Zero;
        }

        public void Disable()
        {

            wow64backup = IntPtr.Zero;

            //is in 32Bit-mode -> else nothing to redirect
            if (!Environment.Is64BitProcess && Environment.Is64BitOperatingSystem)
            {

                Wow64Redirection.NativeMethods.Wow64DisableWow64FsRedirection(ref wow64backup);
                hasDisabled = true;
            }
        }

        public void Enable()
        {

            // Without a prior Disable that took effect there is nothing to restore, so a second
            // Enable does nothing.
            if (!hasDisabled)
            {
                return;
            }

            //is still in 32Bit-mode -> else nothing to redirect
            if (!Environment.Is64BitProcess && Environment.Is64BitOperatingSystem)
            {

                Wow64Redirection.NativeMethods.Wow64RevertWow64FsRedirection(wow64backup);
                hasDisabled = false;
            }
        }

        /// <summary>
        /// kernel32 entry points; both return a success flag and set the last Win32 error.
        /// </summary>
        internal static class NativeMethods
        {

            [DllImport("kernel32.dll", EntryPoint = "Wow64DisableWow64FsRedirection", SetLastError = true)]
            public static extern Boolean Wow64DisableWow64FsRedirection(ref IntPtr ptr);

            [DllImport("kernel32.dll", EntryPoint = "Wow64RevertWow64FsRedirection", SetLastError = true)]
            public static extern Boolean Wow64RevertWow64FsRedirection(IntPtr ptr);
        }
    }
}
