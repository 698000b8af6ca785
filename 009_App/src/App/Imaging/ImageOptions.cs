/*
 * Options type that holds no state and has only a parameterless constructor.
 */
namespace App.Imaging
{
    using System.Runtime.CompilerServices;

    public class ImageOptions
    {
        public ImageOptions()
        {
        }
    }
}
