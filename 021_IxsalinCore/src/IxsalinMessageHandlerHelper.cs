/*
 * Invokes a message handler with guards: a null handler does nothing, and an exception is reported
 * to CrashReporter instead of reaching the caller.
 */
using System;

namespace Ixsalin.Core
{
	public static class IxsalinMessageHandlerHelper
	{
		public static void FireHandler(IxsalinMessageHandler handler, IIxsalinMessage message)
		{
			IxsalinMessageHandler eventHandler = handler;
			if (eventHandler == null)
			{
				return;
			}
			try
			{
				eventHandler(message);
			}
			catch( Exception e )
			{
				CrashReporter.WriteException("IxsalinMessageHandlerHelper-FireHandler", e);
			}
		}
	}
}
