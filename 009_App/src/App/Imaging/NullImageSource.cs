/*
 * Holds one stateless IStarDetector instance, created once at type initialisation and shared
 * through Instance; the public constructor still allows other instances.
 */
namespace App.Imaging
{
    using System.Runtime.CompilerServices;

    public class NullImageSource : IStarDetector
    {
        public NullImageSource()
        {
        }

        private static NullImageSource instance = new NullImageSource();
        public static IStarDetector Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
