/*
 * Hook that shows a titled text message.
 */
using System;

namespace Ixsalin.Core
{
    public interface IIxsalinMessageBoxImpl
    {
        void ShowMessage(String title, String message);
    }
}
