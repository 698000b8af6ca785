/*
 * Holds an error state along with title and message handlers. SetError writes the message and
 * title before switching State to Error, so anything reacting to State already sees the new text.
 * Ok only returns State to Ok and leaves the last title and message in place.
 */
using System;


namespace Ixsalin.Core
{
    public class IxsalinError : IIxsalinError
    {
        public IxsalinError()
        {
            State = new SmartHandler<IxsalinErrorState>(IxsalinErrorState.Ok);
            Title = new SmartHandler<string>(String.Empty);
            Message = new SmartHandler<string>(String.Empty);
            Ok = new SmartAction(() =>
            {
                State.Value = IxsalinErrorState.Ok;
            });
        }

        public void SetError(String title, String msg)
        {
            Message.Value = msg;
            Title.Value = title;
            State.Value = IxsalinErrorState.Error;
        }

        public ISetableSmartHandler<IxsalinErrorState> State { get; private set; }

        public ISetableSmartHandler<String> Title { get; private set; }
        public ISetableSmartHandler<String> Message { get; private set; }


        public ISmartAction Ok { get; private set; }
    }
}
