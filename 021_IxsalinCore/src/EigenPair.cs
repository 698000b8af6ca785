/*
 * Stores the Double and IVector given to the constructor and exposes them through read-only
 * properties; nothing in the class changes them afterwards.
 */
using System;

namespace Ixsalin.Core
{
    public class EigenPair : IEigenPair
    {
        private Double value;
        private IVector vector;

        public EigenPair(Double value, IVector vector)
        {
            this.value = value;
            this.vector = vector;
        }

        public Double Value { get { return value; } }
        public IVector Vector { get { return vector; } }
    }
}
