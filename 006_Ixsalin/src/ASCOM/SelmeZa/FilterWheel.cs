using System;
using System.Runtime.InteropServices;
using Ixsalin.Efw.Driver;
using ASCOM.Interface;
using ASCOM.Helper;

namespace ASCOM.SelmeZa
{
    //
    // Your driver's DeviceID is ASCOM.SelmeZa.FilterWheel 
    //
    // The Guid attribute sets the CLSID for ASCOM.SelmeZa.FilterWheel
    // The ClassInterface/None attribute prevents an empty interface called
    // _IxsalinFilterWheel from being created and used as the [default] interface
    //
    [Guid("A0522E46-6B09-43E1-A1AC-259AD2133CA7")]
    [ClassInterface(ClassInterfaceType.None)]
    public class FilterWheel : FilterWheelBase, IFilterWheel
    {
        static string s_csDriverID = "ASCOM.SelmeZa.FilterWheel";
        static string s_csDriverDescription = "Ixsalin FilterWheel EFW2";


        public FilterWheel() : base()
        {

        }


        #region IFilterWheel Members

        public new bool Connected
        {
            get
            {
                return base.Connected;
            }
            set
            {
                try
                {
                    base.Connected = value;
                }
                catch
                {
                    throw new ASCOM.NotConnectedException("Unable to communicate with Ixsalin filter wheel: is it installed, connected and switched on?");
                }
            }
        }

        public new short Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                try
                {
                    base.Position = value;
                }
                catch
                {
                    throw new ASCOM.InvalidValueException("Position", value.ToString(), "Must be between 0 and the number of filters-1");
                }
            }
        }


        #endregion


        #region ASCOM Registration

        /// <summary>
        /// Register or unregister the driver with the ASCOM Platform.
        /// This is harmless if the driver is already registered/unregistered.
        /// </summary>
        /// <param name="bRegister">If <c>true</c>, registers the driver, otherwise unregisters it.</param>
        private static void RegUnregASCOM(bool bRegister)
        {
            Profile P = new ProfileClass();
            P.DeviceTypeV = "FilterWheel";
            if (bRegister)
                P.Register(s_csDriverID, s_csDriverDescription);
            else
                P.Unregister(s_csDriverID);
            try
            {
                Marshal.ReleaseComObject(P);
            }
            catch (Exception)
            {
            }
            P = null;
        }

        [ComRegisterFunction]
        public static void RegisterASCOM(Type t)
        {
            RegUnregASCOM(true);
        }

        [ComUnregisterFunction]
        public static void UnregisterASCOM(Type t)
        {
            RegUnregASCOM(false);
        }

        #endregion


    }
}
