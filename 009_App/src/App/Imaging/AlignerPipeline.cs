namespace App.Imaging
{
    public class AlignerPipeline : IAligner
    {
        /// <summary>
        /// Creates an <see cref="AlignerPipeline"/>.
        /// </summary>
        /// <param name="clusterFinder">
        /// The cluster finder to use.
        /// </param>
        public AlignerPipeline(IBlockReader clusterFinder)
        {
            this.clusterFinder = clusterFinder;
        }
        private IBlockReader clusterFinder;
        private StarField starField;
    }
}
