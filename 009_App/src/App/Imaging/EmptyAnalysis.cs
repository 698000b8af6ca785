namespace App.Imaging
{
    public class EmptyAnalysis
    {
        /// <summary>
        /// Creates an <see cref="EmptyAnalysis"/>.
        /// </summary>
        public EmptyAnalysis()
        {}
    }
}
