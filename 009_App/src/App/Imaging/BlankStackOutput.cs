namespace App.Imaging
{
    // See inherited interface documentation.
    public class BlankStackOutput : IImageCombiner
    {
        /// <summary>
        /// Creates a <see cref="BlankStackOutput"/>.
        /// </summary>
        public BlankStackOutput()
        {}

        private static BlankStackOutput instance = new BlankStackOutput();

        /// <summary>
        /// Gets the shared <see cref="BlankStackOutput"/>.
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
