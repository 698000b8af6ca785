/*
 * Mouse actions chosen by the viewer settings' left and right handlers; None is the default.
 */
namespace Ixsalin.Image
{
    public enum ImageViewerMouseAction
    {
        None,
        Drag,
        Subframe,
        ZoomBox,
        CustomClick,
        CustomDrag
    }
}
