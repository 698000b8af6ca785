/*
 * Adapts a function into a method handler: ProcessMessage returns false for a message whose method
 * ID differs from the one given at construction, and otherwise returns whatever the function
 * returns.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Core
{
	public class IxsalinMessageProcessorMethodBase
		: IIxsalinMessageProcessorMethod
	{
		#region Private Members

		Func<IIxsalinMessage, bool> func;

		#endregion

		public IxsalinMessageProcessorMethodBase(int methodID, Func<IIxsalinMessage, bool > func)
		{
			MethodID = methodID;
			this.func = func;
		}

		#region Public Methods

		public bool ProcessMessage(IIxsalinMessage message)
		{
			if (MethodID != message.Header.MethodID)
			{
				return false;
			}

			return func.Invoke(message);
		}

		#endregion

		#region Properties

        public int MethodID
        {
            get;
            private set;
        }

		#endregion
	}

}
