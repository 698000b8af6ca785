/*
 * Describes a version option as an availability flag plus major, minor and patch handlers. An
 * extension method formats the three parts as one string.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ICameraSpecificOptionVersion
    {
        ISmartHandler<bool> HasOption { get; }
        ISmartHandler<int> Major { get; }
        ISmartHandler<int> Minor { get; }
        ISmartHandler<int> Patch { get; }
    }

    public static class ICameraSpecificOptionVersionExtender
    {
        public static string GetDesc(this ICameraSpecificOptionVersion version, string separator = ".")
        {
            // Placeholder {0} is the separator, reused between the parts. For example, 1, 4 and 2
            // give "1.4.2", or "1_4_2" with "_". HasOption is not checked, so the empty version
            // yields "0.0.0".
            return string.Format("{1}{0}{2}{0}{3}", separator, version.Major.Value, version.Minor.Value, version.Patch.Value);
        }
    }
}
