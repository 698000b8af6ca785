/*
 * Handler for one ClassID that reports as a Boolean whether it processed a message.
 */
using System;

namespace Ixsalin.Core
{
    public interface IIxsalinMessageProcessorClass
    {
        Int32 ClassID { get; }
        Boolean ProcessMessage(IIxsalinMessage message);
    }
}
