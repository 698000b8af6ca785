/*
 * Says whether a filter run creates an image or creates bytes.
 */
namespace Ixsalin.Image
{
    public enum ImageFilterPerformerMode
    {
        CreateImage,
        CreateBytes
    }
}
