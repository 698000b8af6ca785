namespace Ixsalin.Image
{
	public interface IImageLoader
	{
		int NmrImage { get; }
		IImage GetImage(int i);
	}
}
