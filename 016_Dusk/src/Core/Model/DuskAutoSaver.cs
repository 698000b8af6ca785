/*
 * A subclass of AutoSaverBase that adds only a parameterless constructor.
 */
using Ixsalin.Image;

namespace Dusk.Core.Model
{
    public class DuskAutoSaver : AutoSaverBase
    {
        public DuskAutoSaver() { }
    }

}
