/*
 * Frames a message for the socket by copying header, body and footer bytes, in that order, into
 * one reusable buffer and sending it in a single call.
 */
using System;

namespace Ixsalin.Core
{
    public class IxsalinMessageSender : IIxsalinMessageSender
    {
        IIxsalinSocket socket;
        SimpleArray<byte> buffer;


        public IxsalinMessageSender(IIxsalinSocket socket)
        {
            this.socket = socket;
            this.buffer = new SimpleArray<byte>();
        }

        public void Send(IIxsalinMessage message)
        {
           Console.WriteLine("SendMessage {0} {1}", message.Header.ClassID, message.Header.MethodID);
            // Clearing first keeps bytes of the previous message out of this frame.
            buffer.Clear();
            buffer.AddRange(message.Header.Bytes, true);
            buffer.AddRange(message.Bytes, true);
            buffer.AddRange(message.Footer.Bytes, true);
            socket.SendBytes(buffer);
        }
    }
}
