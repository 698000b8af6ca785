/*
 * Pairs a filter, a start and end index, an input array and a result array in BlockResult.
 * BlockCollector keeps a list of such results, exposed as IResultSource items. Only Result can be
 * read from outside, and it is set once, in the constructor.
 */
using System.Diagnostics.Contracts;
namespace App.Imaging
{
    public class BlockResult : IResultSource
    {
        private IPixelFilter2 filter;

        private int start;

        private int end;

        private double[] input;

        private double[] result;

        public BlockResult(IPixelFilter2 target, int inStart, int inEnd, double[] inTarget, double[] result)
        {
            this.filter = target;

            this.start = inStart;

            this.end = inEnd;

            this.input = inTarget;

            this.Result = result;
        }

        public double[] Result
        {
            get
            {
                return this.result;
            }
            private set
            {
                this.result = value;
            }
        }
    }

    public class BlockCollector : IResultGroup
    {
        private CollectionWrapper<IResultSource, BlockResult> results;

        public BlockCollector(int threadCount)
        {
            this.results = new CollectionWrapper<IResultSource, BlockResult>(null);
        }

        /// <summary>
        /// Returns the wrapper object itself, typed as an IItemList of IResultSource.
        /// </summary>
        public IItemList<IResultSource> Results
        {
            get
            {
                return this.results;
            }
        }
    }
}
