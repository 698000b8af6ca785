using System;

namespace Ixsalin.Image
{
    /// <summary>
    /// The aperture and focus set for a camera's lens, each kept within its range.
    /// </summary>
    public class LensControl : ILensControl
    {
        public LensControl()
        {
            MinAperture = 0;
            MaxAperture = 100;
            MinFocus = 0;
            MaxFocus = 100;
        }

        public void SetAperture(int value)
        {
            Aperture = Math.Max(MinAperture, Math.Min(MaxAperture, value));
        }

        public void SetFocus(int value)
        {
            Focus = Math.Max(MinFocus, Math.Min(MaxFocus, value));
        }

        public int Aperture { get; private set; }
        public int MaxAperture { get; private set; }
        public int MinAperture { get; private set; }
        public int Focus { get; private set; }
        public int MaxFocus { get; private set; }
        public int MinFocus { get; private set; }
    }
}
