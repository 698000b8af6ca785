using System;
using System.Collections.Generic;

namespace Ixsalin.Core
{
	/// <summary>
	/// The kinds of value the message and object serialisers know.
	/// </summary>
	public enum KnownType
	{
		Unknown,
		String,
		Bool,
		NullBool,
		UShort,
		NullUShort,
		Int,
		NullInt,
		IntPtr,
		Float,
		Double,
		NullDouble,
		DateTime,
		NullDateTime,
		Date,
		NullDate,
		TimeSpan,
		Type,
		ISmartHandlerString,
		ISmartHandlerBool,
		ISmartHandlerUShort,
		ISmartHandlerInt,
		ISmartHandlerDouble,
		ISmartHandlerTimeSpan,
		ISmartAction,
		ISmartToggle,
		ISmartRangeInt,
		Array,
		PublicArray,
		SubClass,
		Enum,
		NullEnum,
		Struct
	}

	public interface IBytesSetable
	{
		void SetFromBytes(IArray<byte> bytes, ref int index);
	}

	public interface IIxsalinSerialiser
	{
		void AddTo(SimpleArray<byte> data);
		void ReadFrom(IArray<byte> data, ref int index);
	}

	public interface IIxsalinRSAEncoder
	{
		byte[] Encode(string text);
	}

	public interface IIxsalinRSADecoder
	{
		string Decode(byte[] bytes);
	}

	/// <summary>
	/// An object read from text: named values, named sub-objects and named arrays of objects.
	/// </summary>
	public interface IIxsalinRawObject
	{
		string GetString(string title);
		bool TryGetBool(string title, out bool value);
		bool TryGetInt(string title, out int value);
		bool TryGetDouble(string title, out double value);
		bool TryGetDateTime(string title, out DateTime value);
		bool TryGetDate(string title, out Date value);
		IIxsalinRawObject GetSub(string title);
		IArray<IIxsalinRawObject> GetArray(string title);
		IEnumerable<IIxsalinRawObjectValue> Values { get; }
		IEnumerable<IIxsalinRawObjectSub> SubItems { get; }
		IEnumerable<IIxsalinRawObjectArray> Arrays { get; }
	}

	public interface IIxsalinRawObjectValue
	{
		string Title { get; }
		string Value { get; }
	}

	public interface IIxsalinRawObjectSub
	{
		string Title { get; }
		IxsalinRawObject Value { get; }
	}

	public interface IIxsalinRawObjectArray
	{
		string Title { get; }
		PublicArray<IIxsalinRawObject, IxsalinRawObject> Value { get; }
	}
}
