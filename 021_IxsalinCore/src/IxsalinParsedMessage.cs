/*
 * Holds one message decoded by IxsalinMessageParser; the parser keeps a single instance and calls
 * Set for each frame, which replaces the payload and records data.Count as the header's size.
 */
using System;
using System.Linq;

namespace Ixsalin.Core
{
	public class IxsalinParsedMessage
		: IIxsalinMessage
	{
		#region Private Members

		IxsalinMessageHeader		header;
		IArray<byte>			bytes;

		IxsalinMessageFooter	footer;

		#endregion

		#region Public methods

		// Inits the result class
		public IxsalinParsedMessage()
		{
			header = new IxsalinMessageHeader();
			bytes = new SimpleArray<byte>();

			// The footer is always the default 13, 10 pair; the parser checks those bytes but does
			// not pass them in.
			footer = new IxsalinMessageFooter();
		}

		public void Set( int classID, int methodID, IArray<byte> data )
		{
			header.Set( classID, methodID, data.Count );
			bytes = data;
		}

		#endregion

		#region Public Properties

		public IIxsalinMessageHeader Header
		{
			get { return header; }
		}

		public IArray<byte> Bytes
		{
			get { return bytes; }
		}

		public IIxsalinMessageFooter Footer
		{
			get { return footer; }
		}

		#endregion
	}

}
