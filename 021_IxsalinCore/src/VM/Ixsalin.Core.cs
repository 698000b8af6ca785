/*
 * Declares a window contract whose only member is a read-only ISmartToggle, and suppresses
 * missing-XML-comment warnings.
 */
#pragma warning disable 1591
using Ixsalin.Core.VM;

namespace Ixsalin.Core.VM
{
    public interface IIxsalinWindow
    {
        ISmartToggle ShowHideToggle { get; }
    }
}
