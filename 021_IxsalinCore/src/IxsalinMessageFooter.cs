/*
 * Holds the bytes of a message footer: by default the two-byte 13, 10 pair that the parser expects
 * after each payload, otherwise bytes taken from another footer.
 */
using Ixsalin.Core;

namespace Ixsalin.Core
{
	public class IxsalinMessageFooter
		: IIxsalinMessageFooter
	{
		SimpleArray<byte>	bytes;

		public IxsalinMessageFooter()
		{
			bytes = new SimpleArray<byte>();

			bytes.Add(13, true);
			bytes.Add(10, true);
		}

		public IxsalinMessageFooter( IIxsalinMessageFooter footer )
		{
			bytes = new SimpleArray<byte>(footer.Bytes);
		}

		public IArray<byte> Bytes
		{
			get
			{
				return bytes;
			}
		}
	}
}
