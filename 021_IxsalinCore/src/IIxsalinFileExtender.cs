/*
 * Extension that returns a file's shortened path through the same Tools.GetShortDirPath used for
 * directories, or an empty string when the path is empty.
 */
using System;
using System.Reflection;
namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public static class IIxsalinFileExtender
    {
        public static String GetShortFileName(this IIxsalinFile file)
        {
            if (String.IsNullOrEmpty(file.Path.Value))
                return String.Empty;

            return Tools.GetShortDirPath(file.Path.Value);
        }
    }
}
