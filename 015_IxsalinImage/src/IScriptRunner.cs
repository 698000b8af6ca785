/*
 * Script run status: a done flag and an error value.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IScriptRunner
    {
        IIxsalinError Error { get; }
        bool IsDone { get; }
    }
}
