/*
 * Read-only name and host, the base that IValsaRexConnection builds on.
 */
namespace ValsaRex.Core
{
    public interface IValsaRexConnectionDetails
    {
        string Name { get;  }

        string Host { get; }
    }
}
