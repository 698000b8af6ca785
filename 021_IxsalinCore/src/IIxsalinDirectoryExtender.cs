/*
 * Extension that returns a directory's shortened path through Tools.GetShortDirPath, or an empty
 * string when the path is null or empty.
 */
using System;
using System.Reflection;
namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public static class IIxsalinDirectoryExtender
    {
        public static String GetShortDirName(this IIxsalinDirectory directory)
        {
            if (String.IsNullOrEmpty(directory.Path.Value))
                return String.Empty;

            return Tools.GetShortDirPath(directory.Path.Value);
        }
    }
}
