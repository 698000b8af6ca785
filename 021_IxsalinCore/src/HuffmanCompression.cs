namespace Ixsalin.Core
{
    using System;
    using System.Text;

    /// <summary>
    /// Huffman Compression
    /// </summary>
    public class HuffmanCompression
    {

        /// <summary>
        /// The frequencies
        /// </summary>
        private HuffmanLeaf[] frequencies;

        /// <summary>
        /// Initializes a new instance of the <see cref="HuffmanCompression"/> class.
        /// </summary>
        public HuffmanCompression()
        {
            frequencies = new HuffmanLeaf[65536];
            for (var i = 0; i < 65536; i++)
            {
                frequencies[i] = new HuffmanLeaf(i);
            }
        }

        /// <summary>
        /// Calculates the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="nValues">The n values.</param>
        public unsafe void Calculate(IUShortPointer values, int nValues)
        {
            var data = values.Pointer;
            foreach (var h in frequencies)
            {
                h.Clear();
            }
            for (var i = 1; i < nValues; i++)
            {
                var jump = (ushort)(data[i] - data[i - 1]);
                frequencies[jump].Increment();
            }
            CalculateHuffmanTree();
        }

        /// <summary>
        /// Calculates the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="nValues">The n values.</param>
        public unsafe void Calculate(IBytePointer values, int nValues)
        {
            var data = values.Pointer;
            foreach (var h in frequencies)
            {
                h.Clear();
            }
            for (var i = 0; i < nValues; i++)
            {
                var jump = data[i];
                frequencies[jump].Increment();
            }
            CalculateHuffmanTree();
        }

        /// <summary>
        /// Calculates the huffman tree.
        /// </summary>
        private uint CalculateHuffmanTree()
        {
            var ordered = new OrderedArray<IHuffmanNode>(HuffmanLeaf.Compare, Int32.MaxValue);
            foreach (var h in frequencies)
            {
                if (h.Frequency != 0)
                {
                    ordered.Add(h);
                }
            }
            while (ordered.Count > 1)
            {
                var one = ordered[0];
                var two = ordered[1];
                ordered.RemoveAt(0);
                ordered.RemoveAt(0);
                var composite = new HuffmanComposite(one, two);
                ordered.Add(composite);
            }
            var n = 0u;
            foreach (var h in frequencies)
            {
                if (h.Frequency != 0)
                {
                    n += (uint)(h.Frequency * h.CodeLength);
                }
            }
            return n;
        }

        /// <summary>
        /// Class to hold the huffman leaf
        /// </summary>
        private class HuffmanLeaf : IHuffmanNode
        {

            /// <summary>
            /// The code mask
            /// </summary>
            private int codeMask;

            /// <summary>
            /// Gets the value.
            /// </summary>
            /// <value>The value.</value>
            public Int32 Value { get; private set; }

            /// <summary>
            /// Gets the frequency.
            /// </summary>
            /// <value>The frequency.</value>
            public Int32 Frequency { get; private set; }

            /// <summary>
            /// Gets the code.
            /// </summary>
            /// <value>The code.</value>
            public Int32 Code { get; private set; }

            /// <summary>
            /// Gets the length of the code.
            /// </summary>
            /// <value>The length of the code.</value>
            public Int32 CodeLength { get; private set; }


            /// <summary>
            /// Initializes a new instance of the <see cref="HuffmanLeaf"/> class.
            /// </summary>
            /// <param name="value">The value.</param>
            public HuffmanLeaf(Int32 value)
            {
                Value = value;
                Frequency = 0;
                Code = 0;
                CodeLength = 0;
                codeMask = 0x01;
            }

            /// <summary>
            /// Clears this instance.
            /// </summary>
            public void Clear()
            {
                Frequency = 0;
                Code = 0;
                CodeLength = 0;
                codeMask = 0x01;
            }

            /// <summary>
            /// Increments the frequency.
            /// </summary>
            public void Increment()
            {
                Frequency++;
            }

            /// <summary>
            /// Increases the code length.
            /// </summary>
            /// <param name="isZero">if set to <c>true</c> [is zero].</param>
            public void IncreaseCode(bool isZero)
            {
                if (!isZero)
                {
                    Code |= codeMask;
                }
                codeMask <<= 1;
                CodeLength++;
            }

            /// <summary>
            /// Compares the specified one.
            /// </summary>
            /// <param name="one">The one.</param>
            /// <param name="two">The two.</param>
            /// <returns></returns>
            public static InEquality Compare(IHuffmanNode one, IHuffmanNode two)
            {
                var d = Equation.Compare(one.Frequency, two.Frequency);
                if (d != InEquality.Equal)
                {
                    return d;
                }
                return Equation.Compare(one.Value, two.Value);
            }

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents this instance.
            /// </summary>
            /// <returns>
            /// A <see cref="System.String"/> that represents this instance.
            /// </returns>
            public override string ToString()
            {
                var m = 1;
                var sb = new StringBuilder();
                for (var i = 0; i < CodeLength; i++)
                {
                    if ((Code & m) == m)
                    {
                        sb.Append('1');
                    }
                    else
                    {
                        sb.Append('0');
                    }
                    m <<= 1;
                }
                return String.Format("{0} {1} {2} {3}", Value, Frequency, Code, sb.ToString());
            }
        }



        /// <summary>
        /// Class to hold the huffman composite
        /// </summary>
        public class HuffmanComposite : IHuffmanNode
        {

            /// <summary>
            /// The one
            /// </summary>
            private IHuffmanNode one;

            /// <summary>
            /// The two
            /// </summary>
            private IHuffmanNode two;

            /// <summary>
            /// Gets the value.
            /// </summary>
            /// <value>The value.</value>
            public Int32 Value { get; private set; }

            /// <summary>
            /// Gets the frequency.
            /// </summary>
            /// <value>The frequency.</value>
            public Int32 Frequency { get; private set; }


            /// <summary>
            /// Gets the code.
            /// </summary>
            /// <value>The code.</value>
            public Int32 Code { get; private set; }

            /// <summary>
            /// Gets the length of the code.
            /// </summary>
            /// <value>The length of the code.</value>
            public Int32 CodeLength { get; private set; }


            /// <summary>
            /// Initializes a new instance of the <see cref="HuffmanComposite"/> class.
            /// </summary>
            /// <param name="one">The one.</param>
            /// <param name="two">The two.</param>
            public HuffmanComposite(IHuffmanNode one, IHuffmanNode two)
            {
                this.one = one;
                this.two = two;
                one.IncreaseCode(true);
                two.IncreaseCode(false);
                this.Value = -1;
                this.Frequency = one.Frequency + two.Frequency;
                this.Code = -1;
                this.CodeLength = -1;
            }

            /// <summary>
            /// Increases the code length.
            /// </summary>
            /// <param name="isZero">if set to <c>true</c> [is zero].</param>
            public void IncreaseCode(bool isZero)
            {
                one.IncreaseCode(isZero);
                two.IncreaseCode(isZero);
            }
        }

        /// <summary>
        /// Interface to hold huffman node data
        /// </summary>
        public interface IHuffmanNode
        {
            /// <summary>
            /// Gets the value.
            /// </summary>
            /// <value>The value.</value>
            Int32 Value { get; }

            /// <summary>
            /// Gets the frequency.
            /// </summary>
            /// <value>The frequency.</value>
            Int32 Frequency { get; }

            /// <summary>
            /// Gets the code.
            /// </summary>
            /// <value>The code.</value>
            Int32 Code { get; }

            /// <summary>
            /// Gets the length of the code.
            /// </summary>
            /// <value>The length of the code.</value>
            Int32 CodeLength { get; }

            /// <summary>
            /// Increases the code.
            /// </summary>
            /// <param name="isZero">if set to <c>true</c> [is zero].</param>
            void IncreaseCode(bool isZero);
        }
    }
}
