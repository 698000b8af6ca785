namespace App.Imaging
{
    // See inherited interface documentation.
    public class NullStackOutput : IImageCombiner
    {
        /// <summary>
        /// Creates a <see cref="NullStackOutput"/>.
        /// </summary>
        public NullStackOutput()
        {}

        private static NullStackOutput instance = new NullStackOutput();

        /// <summary>
        /// Gets the shared <see cref="NullStackOutput"/>.
        /// </summary>
        public static IImageCombiner Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
