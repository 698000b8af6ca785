/*
 * Two concrete smart-function types, with one or two type parameters, that add nothing to
 * BaseSimpleUpdatable beyond their interfaces.
 */
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SmartFunction<T> : BaseSimpleUpdatable<T>, ISmartFunction<T>
    {
    }
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SmartFunction<T1, T2> : BaseSimpleUpdatable<T1, T2>, ISmartFunction<T1, T2>
    {
    }
}
