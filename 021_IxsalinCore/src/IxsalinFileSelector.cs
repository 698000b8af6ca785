/*
 * Process-wide access point for the file selector used by IxsalinDirectory.OnEdit and
 * IxsalinFile.OnEdit. Until Set installs a real selector, App returns the shared
 * IxsalinFileSelectorEmpty instance.
 */
using System;
using System.Collections.Generic;

namespace Ixsalin.Core
{
    public static class IxsalinFileSelector
    {
        /// <summary>
        /// app is static state shared by the whole process, and Set replaces it for every later
        /// caller.
        /// </summary>
        static IIxsalinFileSelector app = IxsalinFileSelectorEmpty.App;
        public static IIxsalinFileSelector App { get { return app; } }
        public static void Set(IIxsalinFileSelector selector)
        {
            // Passing null restores the empty selector, so App never returns null.
            app = (selector == null) ? IxsalinFileSelectorEmpty.App : selector;
        }
    }
    /// <summary>
    /// Fallback selector: SelectDirectory and the single-argument SelectFile throw
    /// NotImplementedException, while every overload that returns bool just returns false and
    /// leaves its arguments unchanged.
    /// </summary>
    public class IxsalinFileSelectorEmpty : IIxsalinFileSelector
    {
        static IIxsalinFileSelector app = new IxsalinFileSelectorEmpty();
        public static IIxsalinFileSelector App { get { return app; } }


        public void SelectDirectory(IIxsalinDirectory directory)
        {
            throw new NotImplementedException("Need to install file editor");
        }

        public void SelectFile(IIxsalinFile file)
        {
            throw new NotImplementedException("Need to install file editor");
        }
        public bool SelectFile(IIxsalinFile file, FileType filter)
        {
            return false;
        }
        public bool SelectFile(IIxsalinFile file, List<FileType> filter)
        {
            return false;
        }

        public bool SelectFile(ISetableSmartHandler<string> file, string initDir, string fileName, string filter, int filterIndex)
        {
            return false;
        }

        public bool SelectSaveFile(IIxsalinFile file)
        {
            return false;
        }

        public bool SelectSaveFile(IIxsalinFile file, FileType filter)
        {
            return false;
        }

        public bool SelectSaveFile(IIxsalinFile file, List<FileType> filter)
        {
            return false;
        }


    }
    
}
