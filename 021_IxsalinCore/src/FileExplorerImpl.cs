/*
 * One-method contract for opening a given path in an explorer.
 */
using System;

namespace Ixsalin.Core
{
    public interface FileExplorerImpl
    {
        void Open(String path);
    }
}
