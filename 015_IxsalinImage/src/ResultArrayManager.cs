/*
 * Double-buffers result arrays so a caller can fill one array while the previous result is still
 * held elsewhere. GetEditArray returns the buffer that is not current, reallocating it only when
 * it is null or of another length. Switch then makes that buffer current and returns it, so the
 * expected order is GetEditArray followed by Switch.
 */
namespace Ixsalin.Image
{
    public class ResultArrayManager<T> : IResultArrayManager<T>
    {
        #region Private Fields

        private bool isFirst;

        private T[] one;

        private T[] two;

        #endregion

        public ResultArrayManager()
        {
            this.isFirst = true;
        }

        public T[] GetEditArray(int nPixel)
        {
            if (this.isFirst)
            {
                if (this.two == null)
                {
                    this.two = new T[nPixel];
                }
                else if (this.two.Length != nPixel)
                {
                    this.two = new T[nPixel];
                }
                return this.two;
            }
            else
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
        }

        /// <summary>
        /// For example, starting with isFirst true, GetEditArray hands out two and Switch sets
        /// isFirst false and returns two. The next GetEditArray then hands out one.
        /// </summary>
        public T[] Switch()
        {
            this.isFirst = !this.isFirst;
            if (this.isFirst)
            {
                return this.one;
            }
            else
            {
                return this.two;
            }
        }
    }
}
