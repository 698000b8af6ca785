namespace Ixsalin.Image
{
    /// <summary>
    /// Callback shape that receives one IRawImage and returns nothing.
    /// </summary>
    public delegate void RawImageHandler(IRawImage image);
}
