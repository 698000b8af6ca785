/*
 * A command whose Perform returns a result object rather than acting directly.
 */
namespace Ixsalin.Broadcasting
{
    public interface IYouTubeConnectionCommand
    {
        IYouTubeConnectionResult Perform();
    }
}
