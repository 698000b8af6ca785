namespace Ixsalin.Image
{
	public interface IImageFilterColour
	{
		void FilterImage(IColourImage toFilter, IColourImage result, IImageFilterDetails filterDetails);
	}
}
