/*
 * Exposes shared mono hot pixel removers as static properties, each returning the same instance on
 * every access, and defines the remover that does nothing.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class HotPixelRemoversMono
    {
        #region "Constants"

        /// <summary>
        /// Each instance is created once and shared by every caller, so any state one keeps carries
        /// over between calls.
        /// </summary>
        private static IHotPixelRemoverMono none = new HotPixelRemoverMonoNone();
        private static IHotPixelRemoverMono areaBased = new HotPixelRemoverMonoAreaBased();
        private static IHotPixelRemoverMono findPeaks = new HotPixelRemoverMonoFindPeaks();
        private static IHotPixelRemoverMono walkingGrid = new HotPixelRemoverMonoWalkingGrid();
        #endregion


        #region "Properties"

        static public IHotPixelRemoverMono None
        {
            get
            {
                return none;
            }
        }

        static public IHotPixelRemoverMono AreaBased
        {
            get
            {
                return areaBased;
            }
        }

        static public IHotPixelRemoverMono FindPeaks
        {
            get
            {
                return findPeaks;
            }
        }

        static public IHotPixelRemoverMono WalkingGrid
        {
            get
            {
                return walkingGrid;
            }
        }
        #endregion
    }

    public class HotPixelRemoverMonoNone : IHotPixelRemoverMono
    {
        #region IHotPixelRemoverMono Members

        /// <summary>
        /// Returns without touching the image, so the None remover leaves the pixels as they are.
        /// </summary>
        unsafe public void RemoveHotPixels(IPixelList image)
        { 
        }
        #endregion
    }
}
