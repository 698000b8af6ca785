/*
 * The directory and file descriptors each pair a validity flag, a settable path and an edit
 * action. The selector takes these descriptors as targets, optionally filtered by one FileType or
 * a list of them. Most overloads return bool, while SelectDirectory and the single-argument
 * SelectFile return nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;//for Obfusication

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public interface IIxsalinDirectory
    {
        ISmartHandler<Boolean> IsValid { get; }
        ISetableSmartHandler<String> Path { get; }
        ISmartAction Edit { get; }
    }

    [Obfuscation(Exclude = true, Feature = "renaming")]
    public interface IIxsalinFile
    {
        ISmartHandler<Boolean> IsValid { get; }
        ISetableSmartHandler<String> Path { get; }
        ISmartAction Edit { get; }
    }

    public interface IIxsalinFileSelector
    {
        void SelectDirectory(IIxsalinDirectory directory);
        void SelectFile(IIxsalinFile file);
        bool SelectFile(IIxsalinFile file, FileType filter);
        bool SelectFile(IIxsalinFile file, List<FileType> filter);
        /// <summary>
        /// This is the only overload that targets a bare settable string, with its own initial
        /// directory, file name, filter text and filter index instead of FileType values.
        /// </summary>
        bool SelectFile(ISetableSmartHandler<String> file, String initDir, String fileName, String filter, Int32 filterIndex);
        bool SelectSaveFile(IIxsalinFile file);
        bool SelectSaveFile(IIxsalinFile file, FileType filter);
        bool SelectSaveFile(IIxsalinFile file, List<FileType> filter);
    }
}
