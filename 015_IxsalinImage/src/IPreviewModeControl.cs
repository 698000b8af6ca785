/*
 * Preview mode contract: a read-only availability flag and a settable Preview toggle.
 */
using Ixsalin.Core;
using System.Reflection;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public interface IPreviewModeControl
    {
        ISmartHandler<bool> HasPreview { get; }
        ISetableSmartHandler<bool> Preview { get; }
    }
}
