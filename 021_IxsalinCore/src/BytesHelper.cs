using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

namespace Ixsalin.Core
{
    public static class BytesHelper
    {
        #region Adding

        private static Dictionary<Type, IItemHelper> itemHelpers;

        /// <summary>
        /// Adds a value of any supported type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="bytes"></param>
        public static void Add<T>(T value, SimpleArray<byte> bytes)
        {
            switch(KnownTypes.GetKnownType<T>())
            {
                case KnownType.Bool:
                    AddBool((bool)(object)value, bytes);
                    break;
                case KnownType.UShort:
                    AddUShort((UInt16)(object)value, bytes);
                    break;
                case KnownType.Int:
                    AddInt((int)(object)value, bytes);
                    break;
                case KnownType.IntPtr:
                    Int32 v = (Int32)((IntPtr)(object)value);
                    AddInt(v, bytes);
                    break;
                case KnownType.Float:
                    AddFloat((float)(object)value, bytes);
                    break;
                case KnownType.Double:
                    AddDouble((double)(object)value, bytes);
                    break;
                case KnownType.TimeSpan:
                    AddTimeSpan((TimeSpan)(object)value, bytes);
                    break;
                case KnownType.String:
                    AddString((string)(object)value, bytes);
                    break;
                case KnownType.Enum:
                    AddInt((int)(object)value, bytes);
                    break;
                case KnownType.Array:
                    AddArray((IArray)(object)value, bytes);
                    break;
                default:
                    if (Tools.TypeImplementsInterface<IIxsalinSerialiser>(typeof(T)))
                    {
                        IIxsalinSerialiser tmp = (IIxsalinSerialiser)(object)value;
                        if(tmp != null)
                        {
                            tmp.AddTo(bytes);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds a single boolean.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="bytes"></param>
        public static void AddBool(bool value, SimpleArray<byte> bytes)
        {
            bytes.Add(value ? (byte)1 : (byte)0);
        }

        /// <summary>
        /// Adds a UInt16 (ushort).
        /// </summary>
        /// <param name="value"></param>
        /// <param name="bytes"></param>
        public static void AddUShort(UInt16 value, SimpleArray<byte> bytes)
        {
            bytes.Add((byte)(value & 0xFF));
            bytes.Add((byte)((value >> 8) & 0xFF));
        }

        /// <summary>
        /// Adds an integer (Int32).
        /// </summary>
        /// <param name="value"></param>
        /// <param name="bytes"></param>
        public static void AddInt(int value, SimpleArray<byte> bytes)
        {
            bytes.Add((byte)(value & 0xFF));
            bytes.Add((byte)((value >> 8) & 0xFF));
            bytes.Add((byte)((value >> 16) & 0xFF));
            bytes.Add((byte)((value >> 24) & 0xFF));
        }

        /// <summary>
        /// Adds a float (Single).
        /// </summary>
        /// <param name="value"></param>
        /// <param name="bytes"></param>
        public static void AddFloat(float value, SimpleArray<byte> bytes)
        {
            bytes.AddArray(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Adds a double.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="bytes"></param>
        public static void AddDouble(double value, SimpleArray<byte> bytes)
        {
            bytes.AddArray(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Adds a TimeSpan (from milliseconds).
        /// </summary>
        /// <param name="value"></param>
        /// <param name="bytes"></param>
        public static void AddTimeSpan(TimeSpan value, SimpleArray<byte> bytes)
        {
            AddInt(Equation.ClosestInt(value.TotalMilliseconds), bytes);
        }

        /// <summary>
        /// Adds a string.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="bytes"></param>
        public static void AddString(string text, SimpleArray<byte> bytes)
        {
            if (text == null)
            {
                text = String.Empty;
            }
            byte[] encoded = Encoding.UTF8.GetBytes(text);
            AddInt(encoded.Length, bytes);
            foreach (byte b in encoded)
            {
                bytes.Add(b);
            }
        }

        /// <summary>
        /// Adds an IArray.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="bytes"></param>
        public static void AddArray(IArray array, SimpleArray<byte> bytes)
        {
            IItemHelper info = ObtainItemHelper(array.GetType());
            if(info != null)
            {
                info.Add(array, bytes);
            }
        }

        /// <summary>
        /// Adds a byte array.
        /// </summary>
        /// <param name="toAdd"></param>
        /// <param name="nByte"></param>
        /// <param name="bytes"></param>
        public static void AddBytes(IArray<byte> toAdd, int nByte, SimpleArray<byte> bytes)
        {
            AddInt(nByte, bytes);
            for (int a = 0; a < nByte; ++a)
            {
                bytes.Add(toAdd[a]);
            }
        }
        
        #endregion

        #region Reading

        /// <summary>
        /// Reads any supported type from bytes.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static T Read<T>(IArray<byte> data, ref int index)
        {
            KnownType knownType = KnownTypes.GetKnownType<T>();
            switch(knownType)
            {
                case KnownType.Bool:
                    return (T)(object)ReadBool(data, ref index);
                case KnownType.UShort:
                    return (T)(object)ReadUShort(data, ref index);
                case KnownType.Int:
                    return (T)(object)ReadInt(data, ref index);
                case KnownType.IntPtr:
                    return (T)(object)new IntPtr(ReadInt(data, ref index));
                case KnownType.Float:
                    return (T)(object)ReadFloat(data, ref index);
                case KnownType.Double:
                    return (T)(object)ReadDouble(data, ref index);
                case KnownType.TimeSpan:
                    return (T)(object)ReadTimeSpan(data, ref index);
                case KnownType.String:
                    return (T)(object)ReadString(data, ref index);
                case KnownType.Enum:
                    return (T)(object)ReadInt(data, ref index);
                case KnownType.Array:
                    IItemHelper arrayHelper = ObtainItemHelper(typeof(T));
                    return arrayHelper == null ? default(T) : (T)(object)arrayHelper.Read(data, ref index);
                default:
                    Type type = typeof(T);
                    if(Tools.TypeImplementsInterface<IBytesSetable>(type))
                    {
                        IBytesSetable inst = (IBytesSetable)Activator.CreateInstance(type);
                        inst.SetFromBytes(data, ref index);
                        return (T)(object)inst;
                    }
                    else if(Tools.TypeImplementsInterface<IIxsalinSerialiser>(type))
                    {
                        IIxsalinSerialiser inst = (IIxsalinSerialiser)Activator.CreateInstance(type);
                        inst.ReadFrom(data, ref index);
                        return (T)(object)inst;
                    }
                    break;
            }
            return default(T);
        }
        
        /// <summary>
        /// Reads a single boolean.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static bool ReadBool(IArray<byte> data, ref int index)
        {
            return data[index++] != 0;
        }
        
        /// <summary>
        /// Reads a UInt16 (ushort).
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static UInt16 ReadUShort(IArray<byte> data, ref int index)
        {
            return (UInt16)(0 | (data[index++]) | (data[index++] << 8));
        }

        /// <summary>
        /// Reads an int (Int32).
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static int ReadInt(IArray<byte> data, ref int index)
        {
            return (0 | (data[index++]) | (data[index++] << 8) | (data[index++] << 16) | (data[index++] << 24));
        }

        /// <summary>
        /// Reads a float (Single).
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static float ReadFloat(IArray<byte> data, ref int index)
        {
            float value = BitConverter.ToSingle(data.ToArray(), index);
            index += 4;
            return value;
        }

        /// <summary>
        /// Reads a double.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static double ReadDouble(IArray<byte> data, ref int index)
        {
            double value = BitConverter.ToDouble(data.ToArray(), index);
            index += 8;
            return value;
        }

        /// <summary>
        /// Reads a TimeSpan from milliseconds.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static TimeSpan ReadTimeSpan(IArray<byte> data, ref int index)
        {
            return TimeSpan.FromMilliseconds(ReadInt(data, ref index));
        }

        /// <summary>
        /// Reads a string.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string ReadString(IArray<byte> data, ref int index)
        {
            int length = ReadLength(data, ref index, 1);
            byte[] encoded = new byte[length];
            for (int a = 0; a < length; ++a)
            {
                encoded[a] = data[index++];
            }
            return Encoding.UTF8.GetString(encoded);
        }

        /// <summary>
        /// Reads a string, with terminated with 0 (null).
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string ReadStringRaw(IArray<byte> data, ref int index)
        {
            StringBuilder builder = new StringBuilder();
            int length = data.Count;
            while(index < length)
            {
                if(data[index] == 0)
                {
                    return builder.ToString();
                }
                builder.Append((char)data[index]);
                ++index;
            }
            return builder.ToString();
        }

        /// <summary>
        /// Reads an array of values, such as SimpleList&lt;int&gt;.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static IArray<T> ReadArray<T>(IArray<byte> data, ref int index)
        {
            IItemHelper info = ObtainItemHelper(typeof(T));
            if (info == null)
            {
                return null;
            }
            SimpleArray<T> list = new SimpleArray<T>();
            IArray obtained = info.Read(data, ref index);
            foreach (T t in obtained)
            {
                list.Add(t);
            }
            return list;
        }

        #endregion

        #region Values

        /// <summary>
        /// Sets a number in an array at a given position.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="value"></param>
        /// <param name="bytes"></param>
        public static void SetInt16(int position, int value, Byte [] bytes)
        {
            bytes[position] = (byte)(value & 0xFF);
            bytes[position + 1] = (byte)((value >> 8) & 0xFF);
        }

        /// <summary>
        /// Sets a UInt32 (uint) at a particular position in an array.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="value"></param>
        /// <param name="bytes"></param>
        public static void SetUInt32MSB(int position, UInt32 value, Byte [] bytes)
        {
            bytes[position] = (byte)((value >> 24) & 0xFF);
            bytes[position + 1] = (byte)((value >> 16) & 0xFF);
            bytes[position + 2] = (byte)((value >> 8) & 0xFF);
            bytes[position + 3] = (byte)((value) & 0xFF);
        }

        /// <summary>
        /// Gets a UInt32 (uint) from the most significant byte at a given index.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static UInt32 GetUInt32MSB(int position, Byte [] bytes)
        {
            return (((UInt32)bytes[position])<<24) | (((UInt32)bytes[position+1])<<16) | (((UInt32)bytes[position+2])<<8) + (bytes[position+3]);
        }

        /// <summary>
        /// Gets a UInt32 (uint) from the most significant byte at a given index, and increases the index by 4.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static UInt32 GetUInt32MSB(ref int position, Byte[] bytes)
        {
            UInt32 value = (((uint)bytes[position]) << 24) | (((uint)bytes[position + 1]) << 16) | (((uint)bytes[position + 2]) << 8) + (bytes[position + 3]);
            position += 4;
            return value;
        }

        /// <summary>
        /// Gets an integer (Int32) from two bytes, with least significant bit first.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static int GetInt16LSB(int position, Byte [] bytes)
        {
            return (((int)bytes[position])) | (((int)bytes[position + 1]) << 8);
        }

        public static int GetInt16LSB(ref int position, Byte [] bytes)
        {
            int value = (((int)bytes[position])) | (((int)bytes[position + 1]) << 8);
            position += 2;
            return value;
        }

        /// <summary>
        /// Gets an integer (Int32) from four bytes, with least significant bit first
        /// </summary>
        /// <param name="position"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static int GetInt32LSB(int position, Byte [] bytes)
        {
            return (((int)bytes[position])) | (((int)bytes[position + 1]) << 8) | ((((int)bytes[position + 2]) << 16) + ((int)(bytes[position + 3]) << 24));
        }

        /// <summary>
        /// Gets an integer (Int32) from four bytes, with least significant bit first.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static int GetInt32LSB(ref int position, Byte [] bytes)
        {
            int value = (((int)bytes[position])) | (((int)bytes[position + 1]) << 8) | ((((int)bytes[position + 2]) << 16) + ((int)(bytes[position + 3]) << 24));
            position += 4;
            return value;
        }

        /// <summary>
        /// Gets the next unsigned 16 bit value (as a UInt32) from two bytes, with least significant bit first.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static UInt32 GetUInt16LSB(int position, Byte [] bytes)
        {
            return (((uint)bytes[position])) | (((uint)bytes[position + 1]) << 8);
        }

        /// <summary>
        /// Gets the next unsigned 16 bit value (as a UInt32) from two bytes, with least significant bit first, and increases the index by 2.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static UInt32 GetUInt16LSB(ref int position, Byte [] bytes)
        {
            UInt32 value = (((uint)bytes[position])) | (((uint)bytes[position + 1]) << 8);
            position += 2;
            return value;
        }

        /// <summary>
        /// Gets the next UInt32 (uint) from four bytes, with least significant bit first.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static UInt32 GetUInt32LSB(int position, Byte [] bytes)
        {
            return (((uint)bytes[position])) | (((uint)bytes[position + 1]) << 8) | ((((uint)bytes[position + 2]) << 16) + ((uint)(bytes[position + 3]) << 24));
        }

        /// <summary>
        /// Gets the next UInt32 (uint) from four bytes, with least significant bit first, and increases the index by 4.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static UInt32 GetUInt32LSB(ref int position, Byte [] bytes)
        {
            UInt32 value = (((uint)bytes[position])) | (((uint)bytes[position + 1]) << 8) | ((((uint)bytes[position + 2]) << 16) + ((uint)(bytes[position + 3]) << 24));
            position += 4;
            return value;
        }

        /// <summary>
        /// Sets an integer (Int32) to an array, as 2 bytes, with least significant bit first.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="value"></param>
        /// <param name="bytes"></param>
        public static void SetInt16LSB(int position, int value, Byte [] bytes)
        {
            bytes[position++] = (byte)((value) & 0xFF);
            bytes[position++] = (byte)((value >> 8) & 0xFF);
        }

        /// <summary>
        /// Sets an integer (Int32) to an array, as 2 bytes, with least significant bit first, and increases the index by 2.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="value"></param>
        /// <param name="bytes"></param>
        public static void SetInt16LSB(ref int position, int value, Byte [] bytes)
        {
            bytes[position++] = (byte)((value) & 0xFF);
            bytes[position++] = (byte)((value >> 8) & 0xFF);
        }

        /// <summary>
        /// Sets an integer (Int32) to an array, as 4 bytes, with least significant bit first.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="value"></param>
        /// <param name="bytes"></param>
        public static void SetInt32LSB(int position, int value, Byte [] bytes)
        {
            bytes[position++] = (byte)((value) & 0xFF);
            bytes[position++] = (byte)((value >> 8) & 0xFF);
            bytes[position++] = (byte)((value >> 16) & 0xFF);
            bytes[position++] = (byte)((value >> 24) & 0xFF);
        }

        /// <summary>
        /// Sets an integer (Int32) to an array, as 4 bytes, with least significant bit first, and increases the index by 4.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="value"></param>
        /// <param name="bytes"></param>
        public static void SetInt32LSB(ref int position, int value, Byte [] bytes)
        {
            bytes[position++] = (byte)((value) & 0xFF);
            bytes[position++] = (byte)((value >> 8) & 0xFF);
            bytes[position++] = (byte)((value >> 16) & 0xFF);
            bytes[position++] = (byte)((value >> 24) & 0xFF);
        }

        #endregion

        /// <summary>
        /// Reads a length prefix and checks that the items it counts can fit in the remaining bytes.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="minItemSize">The smallest number of bytes a single item takes.</param>
        /// <returns></returns>
        private static int ReadLength(IArray<byte> data, ref int index, int minItemSize)
        {
            int length = ReadInt(data, ref index);
            if (length < 0 || (long)length * minItemSize > (long)data.Count - index)
            {
                throw new ArgumentOutOfRangeException("data", "Length prefix exceeds the available bytes.");
            }
            return length;
        }

        /// <summary>
        /// Gets the helper for the item type of an array type, creating and caching it when needed.
        /// </summary>
        /// <param name="arrayType"></param>
        /// <returns></returns>
        private static IItemHelper ObtainItemHelper(Type arrayType)
        {
            Type[] arguments = arrayType.GetGenericArguments();
            Type itemType = arguments.Length != 0 ? arguments[0] : arrayType;
            if (itemHelpers == null)
            {
                itemHelpers = new Dictionary<Type, IItemHelper>();
            }
            IItemHelper helper;
            if (itemHelpers.TryGetValue(itemType, out helper))
            {
                return helper;
            }
            switch (KnownTypes.GetKnownType(itemType))
            {
                case KnownType.Bool:
                    helper = new ItemHelperBool();
                    break;
                case KnownType.UShort:
                    helper = new ItemHelperUShort();
                    break;
                case KnownType.Int:
                    helper = new ItemHelperInt();
                    break;
                case KnownType.Float:
                    helper = new ItemHelperFloat();
                    break;
                case KnownType.Double:
                    helper = new ItemHelperDouble();
                    break;
                case KnownType.String:
                    helper = new ItemHelperString();
                    break;
                case KnownType.SubClass:
                    helper = new ItemHelperSubClass(itemType);
                    break;
                default:
                    break;
            }
            if (helper != null)
            {
                itemHelpers.Add(itemType, helper);
            }
            return helper;
        }

        private class ListInfo
        {
            private Type itemType;

            public ListInfo(Type itemType)
            {
                this.itemType = itemType;
            }

            public void Add(System.Collections.IEnumerable enumerable, SimpleArray<byte> bytes)
            {

            }
        }

        private interface IItemHelper
        {
            void Add(IArray list, SimpleArray<byte> bytes);
            IArray Read(IArray<byte> data, ref int index);
        }

        private class ItemHelperBool : IItemHelper
        {
            public void Add(IArray list, SimpleArray<byte> bytes)
            {
                IArray<bool> casted = list as IArray<bool>;
                if (casted == null)
                {
                    return;
                }
                AddInt(casted.Count, bytes);
                foreach (bool value in casted)
                {
                    AddBool(value, bytes);
                }
            }

            public IArray Read(IArray<byte> data, ref int index)
            {
                SimpleArray<bool> list = new SimpleArray<bool>();
                int length = ReadLength(data, ref index, 1);
                for (int a = 0; a < length; ++a)
                {
                    list.Add(ReadBool(data, ref index));
                }
                return list;
            }
        }

        private class ItemHelperUShort : IItemHelper
        {
            public void Add(IArray list, SimpleArray<byte> bytes)
            {
                IArray<UInt16> casted = list as IArray<UInt16>;
                if (casted == null)
                {
                    return;
                }
                AddInt(casted.Count, bytes);
                foreach (UInt16 number in casted)
                {
                    AddUShort(number, bytes);
                }
            }

            public IArray Read(IArray<byte> data, ref int index)
            {
                SimpleArray<UInt16> list = new SimpleArray<UInt16>();
                int length = ReadLength(data, ref index, 2);
                for (int a = 0; a < length; ++a)
                {
                    list.Add(ReadUShort(data, ref index));
                }
                return list;
            }
        }

        private class ItemHelperInt : IItemHelper
        {
            public void Add(IArray list, SimpleArray<byte> bytes)
            {
                IArray<int> casted = list as IArray<int>;
                if(casted == null)
                {
                    return;
                }
                AddInt(casted.Count, bytes);
                foreach(int number in casted)
                {
                    AddInt(number, bytes);
                }
            }

            public IArray Read(IArray<byte> data, ref int index)
            {
                SimpleArray<int> list = new SimpleArray<int>();
                int length = ReadLength(data, ref index, 4);
                for (int a = 0; a < length; ++a)
                {
                    list.Add(ReadInt(data, ref index));
                }
                return list;
            }
        }

        private class ItemHelperFloat : IItemHelper
        {
            public void Add(IArray list, SimpleArray<byte> bytes)
            {
                IArray<float> casted = list as IArray<float>;
                if (casted == null)
                {
                    return;
                }
                AddInt(casted.Count, bytes);
                foreach (float number in casted)
                {
                    AddFloat(number, bytes);
                }
            }

            public IArray Read(IArray<byte> data, ref int index)
            {
                SimpleArray<float> list = new SimpleArray<float>();
                int length = ReadLength(data, ref index, 4);
                for (int a = 0; a < length; ++a)
                {
                    list.Add(ReadFloat(data, ref index));
                }
                return list;
            }
        }

        private class ItemHelperDouble : IItemHelper
        {
            public void Add(IArray list, SimpleArray<byte> bytes)
            {
                IArray<double> casted = list as IArray<double>;
                if (casted == null)
                {
                    return;
                }
                AddInt(casted.Count, bytes);
                foreach (double number in casted)
                {
                    AddDouble(number, bytes);
                }
            }

            public IArray Read(IArray<byte> data, ref int index)
            {
                SimpleArray<double> list = new SimpleArray<double>();
                int length = ReadLength(data, ref index, 8);
                for (int a = 0; a < length; ++a)
                {
                    list.Add(ReadDouble(data, ref index));
                }
                return list;
            }
        }

        private class ItemHelperString : IItemHelper
        {
            public void Add(IArray list, SimpleArray<byte> bytes)
            {
                IArray<string> casted = list as IArray<string>;
                if (casted == null)
                {
                    return;
                }
                AddInt(casted.Count, bytes);
                foreach (string text in casted)
                {
                    AddString(text, bytes);
                }
            }

            public IArray Read(IArray<byte> data, ref int index)
            {
                SimpleArray<string> list = new SimpleArray<string>();
                int length = ReadLength(data, ref index, 4);
                for (int a = 0; a < length; ++a)
                {
                    list.Add(ReadString(data, ref index));
                }
                return list;
            }
        }

        private class ItemHelperSubClass : IItemHelper
        {
            private Type type;
            private Type listType;

            private MethodInfo addMethod;
            private ConstructorInfo constructorInfo;
            private SimpleArray<PropertyInfo> properties;
            private int minItemSize;

            public ItemHelperSubClass(Type type)
            {
                this.type = type;
                listType = typeof(SimpleArray<>).MakeGenericType(type);
                addMethod = listType.GetMethod("Add", new Type[] { type });
                constructorInfo = type.GetConstructor(Type.EmptyTypes);
                properties = new SimpleArray<PropertyInfo>();
                PropertyInfo[] infos = type.GetProperties();
                foreach (PropertyInfo info in infos)
                {
                    properties.Add(info);
                    switch (KnownTypes.GetKnownType(info.PropertyType))
                    {
                        case KnownType.Bool:
                            minItemSize += 1;
                            break;
                        case KnownType.UShort:
                            minItemSize += 2;
                            break;
                        case KnownType.Enum:
                        case KnownType.Int:
                        case KnownType.String:
                            minItemSize += 4;
                            break;
                        case KnownType.Double:
                            minItemSize += 8;
                            break;
                    }
                }
            }

            public void Add(IArray list, SimpleArray<byte> bytes)
            {
                AddInt(list.Count, bytes);
                foreach(object obj in list)
                {
                    foreach(PropertyInfo propertyInfo in properties)
                    {
                        switch(KnownTypes.GetKnownType(propertyInfo.PropertyType))
                        {
                            case KnownType.Bool:
                                BytesHelper.AddBool((bool)propertyInfo.GetValue(obj, null), bytes);
                                break;
                            case KnownType.UShort:
                                BytesHelper.AddUShort((UInt16)propertyInfo.GetValue(obj, null), bytes);
                                break;
                            case KnownType.Enum:
                            case KnownType.Int:
                                BytesHelper.AddInt((int)propertyInfo.GetValue(obj, null), bytes);
                                break;
                            case KnownType.Double:
                                BytesHelper.AddDouble((double)propertyInfo.GetValue(obj, null), bytes);
                                break;
                            case KnownType.String:
                                BytesHelper.AddString((string)propertyInfo.GetValue(obj, null), bytes);
                                break;
                        }
                    }
                }
            }

            public IArray Read(IArray<byte> data, ref int index)
            {
                object list = Activator.CreateInstance(listType);
                int length = ReadLength(data, ref index, minItemSize);
                for (int a = 0; a < length; ++a)
                {
                    object anObject = constructorInfo.Invoke(null);

                    foreach (PropertyInfo propertyInfo in properties)
                    {
                        switch (KnownTypes.GetKnownType(propertyInfo.PropertyType))
                        {
                            case KnownType.Bool:
                                propertyInfo.SetValue(anObject, ReadBool(data, ref index), null);
                                break;
                            case KnownType.UShort:
                                propertyInfo.SetValue(anObject, ReadUShort(data, ref index), null);
                                break;
                            case KnownType.Enum:
                            case KnownType.Int:
                                propertyInfo.SetValue(anObject, ReadInt(data, ref index), null);
                                break;
                            case KnownType.Double:
                                propertyInfo.SetValue(anObject, ReadDouble(data, ref index), null);
                                break;
                            case KnownType.String:
                                propertyInfo.SetValue(anObject, ReadString(data, ref index), null);
                                break;
                        }
                    }

                    addMethod.Invoke(list, new object[] { anObject });

                }
                return list as IArray;
            }
        }
    }
}
