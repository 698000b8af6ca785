/*
 * Shared predicates that return true or false. Each property returns the same cached delegate, so
 * callers can compare or detach it by reference.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SimpleFunctions
    {
        private static Func<bool> alwaysTrue = () => { return true; };
        public static Func<bool> AlwaysTrue { get { return alwaysTrue; } }
        private static Func<bool> alwaysFalse = () => { return false; };
        public static Func<bool> AlwaysFalse { get { return alwaysFalse; } }
    }
}
