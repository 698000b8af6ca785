/*
 * Pairs an image with an integer ID; until Set is called, the ID is -1 and the image is null.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PreFilteredImage : IPreFilteredImage
    {
        public PreFilteredImage()
        {
            ID = -1;
            this.Image = null;
        }

        public void Set(int id, IImage image)
        {
            ID = id;
            this.Image = image;
        }

        public int ID { get; private set; }
        public IImage Image { get; private set; }
    }
}
