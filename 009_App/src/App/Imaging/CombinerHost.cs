/*
 * Owns an asynchronous worker and defines a private job type. The job bundles a combiner, two
 * mutable pixel stacks, their alignment parameters and the combine options, and exposes an output
 * stack.
 */
namespace App.Imaging
{
    /// <summary>
    /// Image combiner.
    /// </summary>
    public class CombinerHost
    {
        /// <summary>
        /// Creates a <see cref="CombinerHost"/>.
        /// </summary>
        public CombinerHost()
        {
            // The worker is created once per host here, and this class never reassigns the field.
            this.worker = new AsyncWorker();
        }
        private AsyncWorker worker;

        private class CombineJob : IRunnable, IStackResult
        {
            public CombineJob(IImageCombiner combiner, IMutablePixelStack image1, IMutablePixelStack image2, IAlignParams alignParams, IAlignOptions options)
            {
                this.combiner = combiner;
                this.image1 = image1;
                this.image2 = image2;
                this.alignParams = alignParams;
                this.options = options;
            }
            private IImageCombiner combiner;
            private IMutablePixelStack image1;
            private IMutablePixelStack image2;
            private IAlignParams alignParams;
            private IAlignOptions options;
            /// <summary>
            /// The constructor does not set output, so Output returns null until something inside
            /// the job assigns it.
            /// </summary>
            private IMutablePixelStack output;

            public IMutablePixelStack Output
            {
                get
                {
                    return this.output;
                }
            }
        }
    }
}
