/*
 * Names four histogram viewer modes: black-and-white, red, green or blue.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image.Control
{
    public enum ImageHistogramViewerMode
    {
        BlackWhite,
        Red,
        Green,
        Blue
    }
}
