/*
 * Generic read that returns a value of the requested type T.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinMessageReader
    {
        T Read<T>();
    }
}
