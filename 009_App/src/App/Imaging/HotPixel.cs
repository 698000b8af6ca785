/*
 * Immutable hot pixel record holding a Vector2 position and a value. Both are set in the
 * constructor through private setters, so outside code can read them but not change them.
 */
namespace App.Imaging
{
    public class HotPixel : IHotPixel
    {
        private Vector2 position;
        private double value;

        public HotPixel(Vector2 position, double value)
        {
            this.Position = position;
            this.Value = value;
        }

        public Vector2 Position
        {
            get
            {
                return this.position;
            }
            private set
            {
                this.position = value;
            }
        }

        public double Value
        {
            get
            {
                return this.value;
            }
            private set
            {
                this.value = value;
            }
        }
    }
}
