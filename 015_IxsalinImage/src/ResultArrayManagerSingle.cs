/*
 * Single-buffer form of IResultArrayManager. GetEditArray keeps and returns one array, reallocated
 * only when it is null or of a different length, and Switch returns that same array. Each new
 * result therefore overwrites the previous one of the same size.
 */
namespace Ixsalin.Image
{
    public class ResultArrayManagerSingle<T> : IResultArrayManager<T>
    {
        #region Private Fields

        private T[] one;

        #endregion

        public ResultArrayManagerSingle()
        {
        }

        public T[] GetEditArray(int nPixel)
        {
            if (this.one == null)
            {
                this.one = new T[nPixel];
            }
            else if (this.one.Length != nPixel)
            {
                this.one = new T[nPixel];
            }
            return this.one;
        }

        public T[] Switch()
        {
            return this.one;
        }
    }
}
