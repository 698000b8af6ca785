/*
 * Container contract that reports whether an object was added; AddType states the accepted type.
 */
using System;

namespace Ixsalin.Core
{
    public interface IAddable
    {
        bool TryAddObject(object toAdd);

        Type AddType { get; }
    }
}
