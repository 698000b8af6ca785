/*
 * Holds a result of type T0 next to an error flag and an error message.
 */
using System;
using Ixsalin.Core;

namespace App.Imaging
{
    public interface IResultValue<T0>
    {
        T0 Result { get; }
        bool HasError { get; }
        String Error { get; }
    }
}
