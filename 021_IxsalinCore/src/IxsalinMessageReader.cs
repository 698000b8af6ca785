/*
 * Reads fields one after another from a message, using a cursor that Set and the constructors
 * reset to 0; without a message, Read returns default(T) and does not advance.
 */
namespace Ixsalin.Core
{
	public class IxsalinMessageReader
		: IIxsalinMessageReader
	{
		int index;
		IIxsalinMessage message;

		public IxsalinMessageReader()
		{
			index = 0;
			message = null;
		}

		public IxsalinMessageReader(IIxsalinMessage message)
		{
			index = 0;
			this.message = message;
		}

		public void Set(IIxsalinMessage message)
		{
			index = 0;
			this.message = message;
		}

		public T Read<T>()
		{
			if( message == null )
			{
				return default(T);
			}

			return IxsalinMessageHelper.Read<T>(message, ref index);
		}
	}
}
