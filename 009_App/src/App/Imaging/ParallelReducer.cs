using System;
using System.Diagnostics.Contracts;
using System.Linq;

namespace App.Imaging
{
    public class ParallelReducer<T0> : IPixelConverter<T0>
    {
        private string name;

        private PixelReducer<T0> calculator;

        private ItemsReducer<T0> reducer;

        private IRunnerFactory runnerFactory;

        private ICameraItem timer;

        private int threadCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParallelReducer{T0}"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="calculator">The calculator.</param>
        /// <param name="reducer">The reducer.</param>
        /// <param name="threadProcessor">The thread processor.</param>
        /// <param name="threadCount">The thread count.</param>
        public ParallelReducer(string name, PixelReducer<T0> calculator, ItemsReducer<T0> reducer, IRunnerFactory threadProcessor, int threadCount, ICameraItem loggable = null)
        {
            this.name = name;

            this.calculator = calculator;

            this.reducer = reducer;

            this.runnerFactory = threadProcessor;

            this.threadCount = threadCount;

            this.timer = loggable;
        }

        /// <summary>
        /// Runs the calculator across the target split into chunks and reduces the results.
        /// </summary>
        /// <param name="inTarget">The target.</param>
        /// <returns>The reduced result.</returns>
        public T0 Convert(double[] inTarget)
        {
            if (this.timer != null)
            {
                this.timer.Open();
            }

            // Initialise
            ReduceContext liCalculator = new ReduceContext(this.runnerFactory.Create(), this.reducer);

            int inTargetLength = inTarget.Length;

            if (inTargetLength < 1000)
            {
                liCalculator.Enqueue(new ReduceChunk(inTarget, 0, inTargetLength, this.calculator));
            }
            else
            {
                int i = 1 + inTargetLength / this.threadCount;


                for (int inThreadId = 0; inThreadId < this.threadCount; inThreadId++)
                {
                    var inStart = inThreadId * i;

                    var inEnd = (inThreadId + 1) * i;

                    if (inEnd >= inTargetLength)
                    {
                        inEnd = inTargetLength;
                    }

                    liCalculator.Enqueue(new ReduceChunk(inTarget, inStart, inEnd, this.calculator));
                }
            }

            T0 t = liCalculator.Combine();

            if (this.timer != null)
            {
                this.timer.Close();
            }

            return t;
        }

        #region Private Classes

        /// <summary>
        /// Represents one chunk of the target and its calculated result.
        /// </summary>
        public class ReduceChunk : IRunnable
        {
            private PixelReducer<T0> calculator;

            /// <summary>
            /// Initializes a new instance of the <see cref="ReduceChunk"/> class.
            /// </summary>
            public ReduceChunk(double[] inTarget, int inStart, int inEnd, PixelReducer<T0> calculator)
            {
                this.Pixels = inTarget;

                this.Start = inStart;

                this.End = inEnd;

                this.HasResult = false;

                this.calculator = calculator;
            }

            /// <summary>
            /// Runs the <see cref="ReduceChunk"/>.
            /// </summary>
            public void Run()
            {
                this.Result = this.calculator(this.Pixels, this.Start, this.End);
            }

            #region Properties
            public int Start
            {
                get;
                private set;
            }

            public int End
            {
                get;
                private set;
            }

            public double[] Pixels
            {
                get;
                private set;
            }

            public bool HasResult
            {
                get;
                private set;
            }

            public T0 Result
            {
                get;
                private set;
            }
            #endregion
        }
        /// <summary>
        /// Represents a singular operation container for a calculation and it's reducer.
        /// </summary>
        public class ReduceContext
        {
            private IBatchRunner scheduler;

            private ItemsReducer<T0> reducer;

            private ExtendedList<ParallelReducer<T0>.ReduceChunk> chunks;

            private CollectionWrapper<IRunnable, ParallelReducer<T0>.ReduceChunk> runnables;

            /// <summary>
            /// Initializes a new instance of the <see cref="ReduceContext"/> class.
            /// </summary>
            public ReduceContext(IBatchRunner scheduler, ItemsReducer<T0> reducer)
            {
                this.scheduler = scheduler;

                this.reducer = reducer;

                this.chunks = new ExtendedList<ParallelReducer<T0>.ReduceChunk>();

                this.runnables = new CollectionWrapper<IRunnable, ParallelReducer<T0>.ReduceChunk>(this.chunks);
            }

            /// <summary>
            /// Clears all queued operations
            /// </summary>
            public void Clear()
            {
                this.chunks.Clear();
            }

            /// <summary>
            /// Queues the specified operation.
            /// </summary>
            /// <param name="pipeline">The pipeline.</param>
            public void Enqueue(ParallelReducer<T0>.ReduceChunk pipeline)
            {
                ParallelReducer<T0>.ReduceChunk mPipeline = this.chunks.Append(pipeline);
            }

            /// <summary>
            /// Runs and reduces the queued operations, returning the result.
            /// </summary>
            /// <returns>The result of the reducer pipeline.</returns>
            public T0 Combine()
            {
                // Run Calculation
                this.scheduler.Execute(this.runnables);

                // Run Reducer
                ExtendedList<T0> inTargets = new ExtendedList<T0>();

                foreach (var pipeline in this.chunks)
                {
                    T0 inTarget = inTargets.Append(pipeline.Result);
                }

                T0 reducedResult = this.reducer(inTargets);

                return reducedResult;
            }
        }

        #endregion
    }
}
