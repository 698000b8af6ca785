/*
 * Declares a few shared contracts, a result format enum and CameraInfo, a struct whose fields
 * marshal in declared order, since C# structs default to sequential layout, so reordering them
 * changes the native layout.
 */
using System;
using System.Runtime.InteropServices;
using Ixsalin.Core;

namespace App.Imaging
{
    public interface IAdvancedSettingsHost : IAdvancedSettingsDetails, ISettings
    {
        event EventHandler ImageQualityChanged;
    }

    public interface ITypeCheck
    {
        bool Matches(object item);
        Type TargetType { get; }
    }

    public interface IObserver
    {
        void Notify(Object input);
    }

    public interface IUpdatable
    {
        event EventHandler Updated;
    }

    public enum ResultFormat
    {
        Plain,Tabbed,Csv
    }

    public struct CameraInfo
    {
        public int Id;
        public int Width;
        public int Height;
        public float PixelSize;
        public float Gain;
        public int Offset;
        public int Flags;
        /// <summary>
        /// ByValTStr with SizeConst 40 marshals Model as an inline 40-character buffer, so text
        /// longer than 39 characters is cut to leave room for the terminating null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string Model;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string Serial;
    }
}
