/*
 * Reassembles framed messages from bytes pushed into AddBytes, using a state machine. Searching
 * skips ahead to a '#' byte, and Header collects 12 bytes that CheckHeader decodes into class ID,
 * method ID and payload length. Data copies the payload into a reusable buffer, and End expects
 * bytes 13 then 10 before firing MessageReceived. Progress lives in fields, so a frame may be
 * split across any number of calls. A bad header value or footer byte drops the frame and returns
 * to searching.
 */
using System;
using System.Diagnostics;


namespace Ixsalin.Core
{
	public class IxsalinMessageParser
	{
		#region Members

		State				state;
		int					nMessageByte;
		int					footerCount;

		int					classID, methodID;
		SimpleArray<byte>	header;
		/// <summary>
		/// iByte counts the payload bytes stored so far; bytes is the payload buffer, kept across
		/// frames and only ever grown.
		/// </summary>
		int					iByte;
		byte[]				bytes;

		IBytesReceiver			bytesReceiver;

		/// <summary>
		/// One instance is reused for every frame, so its contents are replaced by the next
		/// message.
		/// </summary>
		IxsalinParsedMessage	parsedMessage;
		Stopwatch			sw;

		#endregion

		#region Public Methods

		public IxsalinMessageParser( IBytesReceiver bytesReceiver )
		{
			state		= State.Searching;
			footerCount = 0;

			classID			= 0;
			methodID			= 0;
			nMessageByte	= 0;
			header		= new SimpleArray<byte>();
			bytes = null;

			parsedMessage = new IxsalinParsedMessage();

			sw = Stopwatch.StartNew();

			this.bytesReceiver = bytesReceiver;
			if (bytesReceiver != null)
			{
				bytesReceiver.BytesReceived += AddBytes;
			}
		}

		public void Shutdown()
		{
			if (bytesReceiver != null)
			{
				bytesReceiver.BytesReceived -= AddBytes;
			}
		}

		public void Reset()
		{
			state = State.Searching;

			footerCount = 0;

			classID = 0;
			methodID = 0;
			nMessageByte = 0;
			header.Clear();
			iByte = 0;

			sw.Restart();
		}

		public void AddBytes( IArray<byte> bytes )
		{
			int n = bytes.Count;
			int i = 0;

			if( state == State.Data )
			{
				AddDataBytes( bytes, ref i );
			}

			for( int ix = i; ix < n; ix++ )
			{
				if( state == State.Data )
				{
					if( AddDataBytes( bytes, ref ix ) )
					{
						// AddDataBytes moved ix past the copied bytes; stepping back one offsets
						// the loop's ix++, so the byte right after the payload is handled next.
						ix--;
					}
				}
				else
				{
					AddByte( bytes[ix] );
				}
			}
		}

		bool AddDataBytes( IArray<byte> toAdd, ref int startIndex )
		{
			int remainingBytes = nMessageByte - iByte;
			int nToAdd	= toAdd.Count - startIndex;

			int nCopy = remainingBytes;

			if( nToAdd < nCopy )
			{
				nCopy = nToAdd;
			}

			if( nCopy == 0 )
			{
				return false;
			}

			AssertBytesSize( iByte + nCopy );
			MemoryHelper.Copy( toAdd, bytes, startIndex, iByte, nCopy );
			iByte += nCopy;
			startIndex += nCopy;

			if( iByte >= nMessageByte )
			{
				state = State.End;
			}

			return true;
		}

		void AddByte( byte b )
		{
			switch (state)
			{
				case State.Searching:
					// Get Header
					if (b == (byte)'#')
					{
						Reset();
						state = State.Header;
					}
					break;

				case State.Header:
					header.Add(b, true);
					if (header.Count >= 12)
					{
						// Cancel if the message ID or the size is too large...
						if (!CheckHeader())
						{
							// The header bytes already taken are not rescanned for a later '#'.
							Reset();
						}
					}
					break;

				case State.Data:
					break;

				case State.End:
					switch (footerCount)
					{
						case 0:
							{
								if (b != 13)
								{
									Reset();
									break;
								}
								footerCount++;
							}
							break;

						case 1:
							{
								if (b != 10)
								{
									Reset();
									break;
								}

								// Completed: Check 2-byte footer

								parsedMessage.Set(classID, methodID, new RawArray<byte>(bytes, nMessageByte));
                                // Exceptions from subscribers are caught inside FireHandler, so a
                                // failing handler does not stop parsing.
                                IxsalinMessageHandlerHelper.FireHandler(MessageReceived, parsedMessage);

								state = State.Searching;
							}
							break;
					}
					break;
			}
		}

		bool CheckHeader()
		{
			int index = 0;
			classID = IxsalinMessageHelper.ReadInt(header, ref index);
			if (classID < 0 || classID > 10000 )
			{
				return false;
			}
			methodID = IxsalinMessageHelper.ReadInt(header, ref index);
			if (methodID < 0 || methodID > 10000)
			{
				return false;
			}
			nMessageByte = IxsalinMessageHelper.ReadInt(header, ref index);
			if (nMessageByte < 0)
			{
				return false;
			}

			if (nMessageByte == 0)
			{
				state = State.End;
			}
			else
			{
				state = State.Data;
			}
			// Makes sure a buffer exists, of length 0 on first use, and keeps any buffer left from
			// an earlier frame.
			AssertBytesSize(0);
			return true;
		}

		void AssertBytesSize( int nByte )
		{
			if( bytes != null && bytes.Length >= nByte )
			{
				return;
			}

			// Grow with the data actually received, up to the announced message size
			int newSize = nByte;
			if( bytes != null )
			{
				// The new size is the larger of nByte and double the old size capped at
				// nMessageByte; for example, a 1000-byte payload arriving as 100, 100 and 50 bytes
				// grows the buffer 0, 100, 200, 400.
				long doubled = Math.Min( nMessageByte, (long)bytes.Length * 2 );
				newSize = (int)Math.Max( nByte, doubled );
			}

			byte[] newBytes = new byte[newSize];
			if( bytes != null && iByte > 0 )
			{
				Array.Copy( bytes, newBytes, Math.Min( iByte, bytes.Length ) );
			}
			bytes = newBytes;
		}

		#endregion

		#region Public events

		public event IxsalinMessageHandler MessageReceived;

		#endregion

		enum State
		{
			Searching,
			Header,
			Data,
			End
		}
	}
}
