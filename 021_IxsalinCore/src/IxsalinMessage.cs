/*
 * Builds a message from a header, a growing byte body and a footer. Each append method adds one
 * value to the body through BytesHelper and immediately writes the new body length into the
 * header, so the header count is always current and no finishing step is needed. The generic
 * subclasses and the static Create overloads append their constructor values in argument order.
 */
using System;
using System.Linq;

namespace Ixsalin.Core
{
    public class IxsalinMessageBase : IIxsalinMessage
    {
        IxsalinMessageHeader header;
        SimpleArray<byte> bytes;
        IxsalinMessageFooter footer;

        public IxsalinMessageBase(int classID, int methodID)
        {
            header = new IxsalinMessageHeader(classID, methodID);
            bytes = new SimpleArray<byte>();
            footer = new IxsalinMessageFooter();
        }
        /// <summary>
        /// Builds new header, body and footer objects from the source message's parts.
        /// </summary>
        public IxsalinMessageBase(IIxsalinMessage message)
        {
            header = new IxsalinMessageHeader(message.Header);
            bytes = new SimpleArray<byte>(message.Bytes);
            footer = new IxsalinMessageFooter(message.Footer);
        }

        /// <summary>
        /// Add&lt;T&gt; leaves the encoding of T to BytesHelper.Add, while AddInt, AddFloat and the
        /// other typed methods each call the matching BytesHelper method.
        /// </summary>
        protected void Add<T>(T value)
        {
            BytesHelper.Add<T>(value, bytes);
            header.SetNmrBytes(bytes.Count);
        }
        protected void AddBool(bool value)
        {
            BytesHelper.AddBool(value, bytes);
            header.SetNmrBytes(bytes.Count);
        }
        protected void AddUShort(UInt16 value)
        {
            BytesHelper.AddUShort(value, bytes);
            header.SetNmrBytes(bytes.Count);
        }




        protected void AddInt(int value)
        {
            BytesHelper.AddInt(value, bytes);
            header.SetNmrBytes(bytes.Count);
        }
        protected void AddFloat(float value)
        {
            BytesHelper.AddFloat(value, bytes);
            header.SetNmrBytes(this.bytes.Count);
        }
        protected void AddDouble(double value)
        {
            BytesHelper.AddDouble(value, bytes);
            header.SetNmrBytes(this.bytes.Count);
        }
        protected void AddString(String text)
        {
            BytesHelper.AddString(text, bytes);
            header.SetNmrBytes(this.bytes.Count);
        }
        /// <summary>
        /// This is the only public append method, so code outside a subclass can add raw data;
        /// nByte is passed to BytesHelper along with the source array.
        /// </summary>
        public void AddBytes(IArray<byte> toAdd, int nByte)
        {
            BytesHelper.AddBytes(toAdd, nByte, bytes);
            header.SetNmrBytes(this.bytes.Count);
        }
        /// <summary>
        /// Writes the item count as an int before the items, so a reader can learn how many follow.
        /// Example: three items give AddInt(3) and then three Add calls, and the header ends up
        /// holding the total body length.
        /// </summary>
        protected void AddList<T>(IArray<T> array)
        {
            AddInt(array.Count);
            foreach (T t in array)
                this.Add(t);
        }

        public IIxsalinMessageHeader Header { get { return header; } }
        public IArray<byte> Bytes { get { return bytes; } }
        public IIxsalinMessageFooter Footer { get { return footer; } }
    }
    public class IxsalinMessage : IxsalinMessageBase
    {
        public IxsalinMessage(int classID, int methodID) : base(classID, methodID) { }
        public IxsalinMessage(IIxsalinMessage message) : base(message) { }

        /// <summary>
        /// The Create overloads pick the generic message class that matches the number of values
        /// and return it as IIxsalinMessage.
        /// </summary>
        public static IIxsalinMessage Create(int classID, int methodID)
        {
            return new IxsalinMessage(classID, methodID);
        }
        public static IIxsalinMessage Create<T>(int classID, int methodID, T t)
        {

            return new IxsalinMessage<T>(classID, methodID, t);
        }
        public static IIxsalinMessage Create<T, T2>(int classID, int methodID,
            T t, T2 t2)
        {
            return new IxsalinMessage<T, T2>(classID, methodID, t, t2);
        }
        public static IIxsalinMessage Create<T, T2, T3>(int classID, int methodID,
            T t, T2 t2, T3 t3)
        {
            return new IxsalinMessage<T, T2, T3>(classID, methodID, t, t2, t3);
        }
        public static IIxsalinMessage Create<T, T2, T3, T4>(int classID, int methodID,
            T t, T2 t2, T3 t3, T4 t4)
        {
            return new IxsalinMessage<T, T2, T3, T4>(classID, methodID, t, t2, t3, t4);
        }
        public static IIxsalinMessage Create<T, T2, T3, T4, T5>(int classID, int methodID,
           T t, T2 t2, T3 t3, T4 t4, T5 t5)
        {
            return new IxsalinMessage<T, T2, T3, T4, T5>(classID, methodID, t, t2, t3, t4, t5);
        }
    }
    /// <summary>
    /// Appends its single value in the constructor, so the message is complete once construction
    /// ends.
    /// </summary>
    public class IxsalinMessage<T> : IxsalinMessageBase
    {
        public IxsalinMessage(int classID, int methodID, T t1)
            : base(classID, methodID)
        {
            Add(t1);
        }
    }

}
