/*
 * Delegate for a call on a UInt32 handle that returns success as a bool and puts three values of
 * one type in out parameters.
 */
using System;

namespace Ixsalin.Image
{
    public delegate bool DORVILIAFunc3<T>(UInt32 handle, out T val1, out T val2, out T val3);
}
