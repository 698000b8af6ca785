/*
 * Result returned by a connection command, acted on through its own Perform call.
 */
namespace Ixsalin.Broadcasting
{
    public interface IYouTubeConnectionResult
    {
        void Perform();
    }
}
