/*
 * Decodes values from a message payload using a byte cursor. Single reads forward to BytesHelper
 * and advance the caller's index past what they consume, while ReadBytes reads an int length and
 * then that many bytes. The MultiRead overloads start at byte 0 and read fields in the order of
 * their type parameters. They return the first field and give back the rest as out values, so the
 * types must be listed in the order the fields were written. The processor base uses them to
 * decode handler arguments.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Core
{
	public class IxsalinMessageHelper
	{
		/// <summary>
		/// The Read overloads share the caller's cursor, and each call advances index, so
		/// successive calls with the same variable read consecutive fields.
		/// </summary>
		public static T Read<T>( IIxsalinMessage message, ref int index )
		{
			return BytesHelper.Read<T>(message.Bytes, ref index );
		}

		public static T Read<T>(IArray<byte> data, ref int index)
		{
			return BytesHelper.Read<T>(data, ref index);
		}

		public static bool ReadBool(IArray<byte> data, ref int index)
		{
			return BytesHelper.ReadBool(data, ref index);
		}

		public static ushort ReadUShort(IArray<byte> data, ref int index)
		{
			return BytesHelper.ReadUShort(data, ref index);
		}

		public static int ReadInt(IArray<byte> data, ref int index)
		{
			return BytesHelper.ReadInt(data, ref index);
		}

		public static double ReadDouble(IArray<byte> data, ref int index)
		{
			return BytesHelper.ReadDouble(data, ref index);
		}

		public static string ReadString(IArray<byte> data, ref int index)
		{
			return BytesHelper.ReadString(data, ref index);
		}

		/// <summary>
		/// Reads a length-prefixed block: an int count, then that many raw bytes, leaving index
		/// just past the block; actualLength reports the count.
		/// </summary>
		public static IArray<byte> ReadBytes(IArray<byte> data, out int actualLength, ref int index)
		{
			actualLength = ReadInt(data, ref index);
			// Rejects a negative count or one larger than the bytes left after the prefix; for
			// example, with 10 bytes and index 4 after the prefix, 6 passes and 7 throws.
			if (actualLength < 0 || actualLength > data.Count - index)
			{
				throw new IndexOutOfRangeException();
			}
			// The block is copied element by element into a new array before being wrapped.
			byte[] bytes = new byte[actualLength];
			for (int i = 0; i < actualLength; i++)
			{
				bytes[i] = data[index++];
			}
			
			return new RawArray<byte>(bytes);
		}

		public static IArray<T> ReadArray<T>(IIxsalinMessage message, ref int index )
		{
			return BytesHelper.ReadArray<T>(message.Bytes, ref index );
		}

		public static IArray<T> ReadArray<T>(IArray<byte> data, ref int index)
		{
			return BytesHelper.ReadArray<T>(data, ref index);
		}

		//==========================================================================================
		// Multiple Read
		//==========================================================================================
		public static Ret MultiRead<Ret>(IIxsalinMessage message)
		{
			// The message overloads pass message.Bytes to the matching array overload below.
			return MultiRead<Ret>(message.Bytes);
		}

		public static Ret MultiRead<Ret, T1>(IIxsalinMessage message, out T1 t1)
		{
			return MultiRead<Ret, T1>(message.Bytes, out t1);
		}

		public static Ret MultiRead<Ret, T1, T2>(IIxsalinMessage message, out T1 t1, out T2 t2)
		{
			return MultiRead<Ret, T1, T2>(message.Bytes, out t1, out t2);
		}

		public static Ret MultiRead<Ret, T1, T2, T3>(IIxsalinMessage message, out T1 t1, out T2 t2, out T3 t3)
		{
			return MultiRead<Ret, T1, T2, T3>(message.Bytes, out t1, out t2, out t3);
		}

		public static Ret MultiRead<Ret, T1, T2, T3, T4>(IIxsalinMessage message, out T1 t1, out T2 t2, out T3 t3, out T4 t4)
		{
			return MultiRead<Ret, T1, T2, T3, T4>(message.Bytes, out t1, out t2, out t3, out t4);
		}

		public static Ret MultiRead<Ret, T1, T2, T3, T4, T5>(IIxsalinMessage message, out T1 t1, out T2 t2, out T3 t3, out T4 t4, out T5 t5)
		{
			return MultiRead<Ret, T1, T2, T3, T4, T5>(message.Bytes, out t1, out t2, out t3, out t4, out t5);
		}

		public static Ret MultiRead<Ret, T1, T2, T3, T4, T5, T6>(IIxsalinMessage message, out T1 t1, out T2 t2, out T3 t3, out T4 t4, out T5 t5, out T6 t6)
		{
			return MultiRead<Ret, T1, T2, T3, T4, T5, T6>(message.Bytes, out t1, out t2, out t3, out t4, out t5, out t6);
		}

		/// <summary>
		/// Each array overload keeps its own cursor starting at 0, so it always decodes from the
		/// start of data and cannot resume after other reads.
		/// </summary>
		public static Ret MultiRead<Ret>(IArray<byte> data)
		{
			int index = 0;
			return Read<Ret>(data, ref index);
		}

		public static Ret MultiRead<Ret, T1>(IArray<byte> data, out T1 t1)
		{
			int index = 0;
			// Ret is read first, so it is the first field of the payload; the out values follow in
			// order.
			Ret ret = Read<Ret>(data, ref index);
			t1 = Read<T1>(data, ref index);
			return ret;
		}

		public static Ret MultiRead<Ret, T1, T2>(IArray<byte> data, out T1 t1, out T2 t2)
		{
			int index = 0;
			Ret ret = Read<Ret>(data, ref index);
			t1 = Read<T1>(data, ref index);
			t2 = Read<T2>(data, ref index);
			return ret;
		}

		public static Ret MultiRead<Ret, T1, T2, T3>(IArray<byte> data, out T1 t1, out T2 t2, out T3 t3)
		{
			int index = 0;
			Ret ret = Read<Ret>(data, ref index);
			t1 = Read<T1>(data, ref index);
			t2 = Read<T2>(data, ref index);
			t3 = Read<T3>(data, ref index);
			return ret;
		}

		public static Ret MultiRead<Ret, T1, T2, T3, T4>(IArray<byte> data, out T1 t1, out T2 t2, out T3 t3, out T4 t4)
		{
			int index = 0;
			Ret ret = Read<Ret>(data, ref index);
			t1 = Read<T1>(data, ref index);
			t2 = Read<T2>(data, ref index);
			t3 = Read<T3>(data, ref index);
			t4 = Read<T4>(data, ref index);
			return ret;
		}

		public static Ret MultiRead<Ret, T1, T2, T3, T4, T5>(IArray<byte> data, out T1 t1, out T2 t2, out T3 t3, out T4 t4, out T5 t5)
		{
			int index = 0;
			Ret ret = Read<Ret>(data, ref index);
			t1 = Read<T1>(data, ref index);
			t2 = Read<T2>(data, ref index);
			t3 = Read<T3>(data, ref index);
			t4 = Read<T4>(data, ref index);
			t5 = Read<T5>(data, ref index);
			return ret;
		}

		public static Ret MultiRead<Ret, T1, T2, T3, T4, T5, T6>(IArray<byte> data, out T1 t1, out T2 t2, out T3 t3, out T4 t4, out T5 t5, out T6 t6)
		{
			int index = 0;
			Ret ret = Read<Ret>(data, ref index);
			t1 = Read<T1>(data, ref index);
			t2 = Read<T2>(data, ref index);
			t3 = Read<T3>(data, ref index);
			t4 = Read<T4>(data, ref index);
			t5 = Read<T5>(data, ref index);
			t6 = Read<T6>(data, ref index);
			return ret;
		}
	}
}
