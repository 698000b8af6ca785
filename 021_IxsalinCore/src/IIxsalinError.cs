/*
 * Error slot with settable State, Title and Message handlers, a SetError entry point and an Ok
 * action.
 */
using System;

namespace Ixsalin.Core
{
    public interface IIxsalinError
    {
        ISetableSmartHandler<IxsalinErrorState> State { get; }
        ISetableSmartHandler<String> Title { get; }
        ISetableSmartHandler<String> Message { get; }
        ISmartAction Ok { get; }
        void SetError(String title, String msg);
    }

    public enum IxsalinErrorState
    {
        Ok,
        Error,
    }
}
