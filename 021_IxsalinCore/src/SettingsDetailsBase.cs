/*
 * An empty generic base that adds nothing to PropertySettableBase.
 */
using System.Reflection;

namespace Ixsalin.Core
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class SettingsDetailsBase<IDetails> : PropertySettableBase<IDetails>
    {
    }
}
