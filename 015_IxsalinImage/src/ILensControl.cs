/*
 * Lens contract: aperture and focus are read together with their bounds, and are changed only
 * through the two setter methods.
 */
namespace Ixsalin.Image
{
    public interface ILensControl
    {
        int Aperture { get; }
        int MaxAperture { get; }
        int MinAperture { get; }
        int Focus { get; }
        int MaxFocus { get; }
        int MinFocus { get; }
        void SetAperture(int value);
        void SetFocus(int value);     
    }
}
