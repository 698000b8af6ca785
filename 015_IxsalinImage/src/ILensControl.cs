namespace Ixsalin.Image
{
    public interface ILensControl
    {
        int Aperature { get; }
        int MaxAperture { get; }
        int MinAperture { get; }
        int Focus { get; }
        int MaxFocus { get; }
        int MinFocus { get; }
        void SetAperautre(int value);
        void SetFocus(int value);     
    }
}
