/*
 * Delegate for a call on a UInt32 handle that returns success as a bool and puts one value in an
 * out parameter.
 */
using System;

namespace Ixsalin.Image
{
    public delegate bool DORVILIAFunc<T>(UInt32 handle, out T res);
}
