/*
 * Presents a list held by a message stub as a read-only IArray. Enumeration, indexing, First,
 * Last, Count and Updated subscriptions are all forwarded to one wrapped array.
 */
using System.Collections.Generic;

namespace Ixsalin.Core
{
    public class IxsalinMessageStubListBase<T> : IxsalinMessageStubBase, IArray<T>
    {
        IArray<T> array;
        public IxsalinMessageStubListBase(int classID, int listMethodID, IIxsalinMessageSender messageSender, IArray<T> array) :
            base(classID, messageSender)
        {
            // The array returned by AddArray, registered under listMethodID, is the one stored and
            // forwarded to, not necessarily the argument itself.
            this.array = AddArray(listMethodID, array);
        }

        public event SimpleHandler Updated
        {
            add { array.Updated += value; }
            remove { array.Updated -= value; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return array.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return array.GetEnumerator();
        }

        public T First
        {
            get { return array.First; }
        }

        public T Last
        {
            get { return array.Last; }
        }

        public int Count
        {
            get { return array.Count; }
        }

        public T this[int index]
        {
            get { return array[index]; }
        }
    }
}
