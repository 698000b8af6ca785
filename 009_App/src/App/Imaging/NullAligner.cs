namespace App.Imaging
{
    /// <summary>
    /// A <see cref="IAligner"/>.
    /// </summary>
    public class NullAligner : IAligner
    {
        /// <summary>
        /// Not intended to be created explicitly, use <see cref="AlignerProvider.Default"/> instead.
        /// </summary>
        public NullAligner()
        {}
    }
}
