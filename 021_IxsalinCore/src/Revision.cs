/*
 * Wraps an int revision number that compares by value and wraps when incremented.
 */
namespace Ixsalin.Core
{
    public struct Revision
    {
        public Revision(int value)
        {
            this.value = value;
        }

        public static bool operator ==(Revision one, Revision two)
        {
            return one.Value == two.Value;
        }

        public static bool operator !=(Revision one, Revision two)
        {
            return one.Value != two.Value;
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Passing 100000 wraps back to 1000, not 0. For example, 100000 becomes 100001, which
        /// exceeds the limit and is reset to 1000.
        /// </summary>
        public void Increment()
        {
            if(++value > 100000)
            {
                value = 1000;
            }
        }

        private int value;

        public int Value
        {
            get { return value; }
        }
    }
}
