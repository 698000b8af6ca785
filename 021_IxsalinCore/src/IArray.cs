/*
 * Non-generic enumerable sequence that also exposes its element count.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Ixsalin.Core
{
    public interface IArray : IEnumerable
    {
        Int32 Count { get; }
    }
}
