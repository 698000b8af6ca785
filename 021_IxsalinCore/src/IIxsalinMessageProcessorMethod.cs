/*
 * Handler for one MethodID that reports as a Boolean whether it processed a message.
 */
using System;

namespace Ixsalin.Core
{
    public interface IIxsalinMessageProcessorMethod
    {
        Int32 MethodID { get; }
        Boolean ProcessMessage(IIxsalinMessage message);
    }
}
