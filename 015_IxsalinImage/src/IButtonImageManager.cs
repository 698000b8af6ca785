/*
 * Looks up the image for a button type, returned untyped as object.
 */
namespace Ixsalin.Image
{
    public interface IButtonImageManager
    {
        object GetButton(ButtonType type);
    }
}
